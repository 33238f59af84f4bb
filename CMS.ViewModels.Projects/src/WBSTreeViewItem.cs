using CMS.Model;
using ES.Tools.Core.MVVM;
using System.Collections.ObjectModel;

namespace CMS.ViewModels.Projects
{
  /// <summary>
  /// A node of the WBS tree of a project's options: wraps a WBSItem, whose Name it reads and
  /// writes through, with the node above it, the nodes below it and whether it is selected. The
  /// owner builds Children and sets Parent; the node does not follow Item.Children by itself.
  /// </summary>
  public class WBSTreeViewItem : NotifyObject
  {
    private bool isSelected;

    public WBSTreeViewItem(WBSItem item)
    {
      Item = item;
      Children = new ObservableCollection<WBSTreeViewItem>();
      item.PropertyChanged += (sender, args) =>
      {
        if (args.PropertyName == nameof(WBSItem.Name))
        {
          OnPropertyChanged(() => Name);
        }
      };
    }

    public WBSItem Item { get; }

    public WBSTreeViewItem Parent { get; set; }

    public ObservableCollection<WBSTreeViewItem> Children { get; }

    public string Name
    {
      get => Item.Name;
      set => Item.Name = value;
    }

    public bool IsSelected
    {
      get => isSelected;
      set
      {
        if (isSelected != value)
        {
          isSelected = value;
          OnPropertyChanged(() => IsSelected);
        }
      }
    }

    public override string ToString() => Item.FullName;
  }
}
