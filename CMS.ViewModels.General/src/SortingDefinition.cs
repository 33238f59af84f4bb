/*
 * Holds one sort criterion: the column, the direction and its position among the criteria. Each
 * setter raises a change notification only when the value actually differs, so bindings over a
 * list of criteria update as the user edits them. Nothing here checks Order for duplicates or
 * range.
 */
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.General
{
  public enum SortDirection
  {
    Ascending,
    Descending
  }

  public class SortingDefinition : ViewModel, ISortableItem
  {
    private ColumnType columnType;
    public ColumnType ColumnType
    {
      get => columnType;
      set
      {
        if (columnType != value)
        {
          columnType = value;
          OnPropertyChanged(() => ColumnType);
        }
      }
    }

    private SortDirection sortDirection;
    public SortDirection SortDirection
    {
      get => sortDirection;
      set
      {
        if (sortDirection != value)
        {
          sortDirection = value;
          OnPropertyChanged(() => SortDirection);
        }
      }
    }

    private int order;
    public int Order
    {
      get => order;
      set
      {
        if (order != value)
        {
          order = value;
          OnPropertyChanged(() => Order);
        }
      }
    }
  }
}
