using CMS.Model;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CMS.ViewModels.Projects
{
  /// <summary>
  /// Picks one item of a project's work breakdown structure from its tree; no item is a choice
  /// too.
  /// </summary>
  public class SelectWBSItemViewModel : ViewModel, IValidatingViewModel
  {
    private WBSTreeViewItem currentWBSItem;

    /// <summary>
    /// The tree is built from the items without a parent, each level ordered by Sort.
    /// </summary>
    public SelectWBSItemViewModel(IEnumerable<WBSItem> items)
    {
      WBSItems = new ObservableCollection<WBSTreeViewItem>(items.Where(x => x.Parent == null).OrderBy(x => x.Sort).Select(x => CreateItem(x, null)));
    }

    public ObservableCollection<WBSTreeViewItem> WBSItems { get; }

    public WBSTreeViewItem CurrentWBSItem
    {
      get => currentWBSItem;
      set
      {
        if (currentWBSItem != value)
        {
          currentWBSItem = value;
          OnPropertyChanged(() => CurrentWBSItem);
        }
      }
    }

    /// <summary>
    /// Any choice, none included, is accepted.
    /// </summary>
    public bool Validate() => true;

    private static WBSTreeViewItem CreateItem(WBSItem item, WBSTreeViewItem parent)
    {
      var treeItem = new WBSTreeViewItem(item) { Parent = parent };
      foreach (var child in item.Children.OrderBy(x => x.Sort))
      {
        treeItem.Children.Add(CreateItem(child, treeItem));
      }
      return treeItem;
    }
  }
}
