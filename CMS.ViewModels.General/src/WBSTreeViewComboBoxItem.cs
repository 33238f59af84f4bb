/*
 * Adapts a tree of WBSItem objects for a tree-view combo box. Each node wraps one item, forwards
 * Name reads and writes to it, and re-raises the item's Name changes. Children are wrapped lazily
 * on first access, ordered by Sort and cached. Later additions or removals in the item's children
 * therefore do not show up, and each child keeps a reference to its wrapping parent.
 */
using CMS.Model;
using CMS.WPF.Controls;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;
using System.Linq;

namespace CMS.ViewModels.General
{
  public class WBSTreeViewComboBoxItem : NotifyObject, ITreeViewComboBoxItem
  {
    #region Constructors
    public WBSTreeViewComboBoxItem(WBSItem item) : base()
    {
      Item = item;

      // Connect child events to parent, so that changes are propagated
      item.PropertyChanged += (sender, args) =>
      {
        // nameof(Name) yields "Name", matching the wrapped item's property, so a rename of the
        // item refreshes bindings on this wrapper.
        if (args.PropertyName == nameof(Name))
        {
          OnPropertyChanged(() => Name);
        }
      };
    }
    #endregion Constructors

    #region Public Properties

    public string Name { get => Item.Name; set => Item.Name = value; }

    private List<ITreeViewComboBoxItem> subItems;
    public IEnumerable<ITreeViewComboBoxItem> Children
    {
      get
      {
        // The list is built only once, so a second read returns the same wrapper objects and the
        // same order.
        if (subItems == null)
        {
          subItems = new List<ITreeViewComboBoxItem>();
          foreach (WBSItem subItem in Item.Children.OrderBy(x => x.Sort))
          {
            var model = new WBSTreeViewComboBoxItem(subItem);
            model.parent = this;
            subItems.Add(model);
          }
        }

        return subItems;
      }
    }

    public WBSItem Item { get; }

    #endregion Public Properties

    #region Private properties

    private WBSTreeViewComboBoxItem parent;

    #endregion
  }
}
