/*
 * Holds editable copies of the overview's filter, sort and group lists, with the column and enum
 * choices the editors offer. The constructor copies each list into an observable collection, so
 * adding or removing entries leaves the lists passed in unchanged, and the caller reads the edited
 * entries from the collection properties. Each add command creates an entry on the first column,
 * appends it and makes it the current one. Each delete command removes the current entry, and for
 * sorts and groups it renumbers the rest so that Order matches list position.
 */
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using FilterDefinition = CMS.ViewModels.General.FilterDefinition;

namespace CMS.ViewModels.Projects
{
  /// <summary>
  /// Edits how the project overview filters, sorts and groups its projects: filter conditions
  /// combined by and or or, sort columns with their direction, and group columns each with the
  /// colour of its header rows. The caller reads the lists back when the dialog closes.
  /// </summary>
  public class FilterSortGroupViewModel : ViewModel
  {
    /// <summary>
    /// The header colours the group levels take in turn.
    /// </summary>
    private static readonly Color[] GroupColors = { Colors.LightSteelBlue, Colors.LightGreen, Colors.LightSalmon, Colors.Khaki, Colors.Plum };

    /// <summary>
    /// Starts with the value the caller passed in and changes only through the
    /// FilterCombinationType setter.
    /// </summary>
    private FilterCombinationType filterCombinationType;
    /// <summary>
    /// The entries selected in the editors; each delete command acts on one of them and can run
    /// only while it is not null.
    /// </summary>
    private FilterDefinition currentFilterDefinition;
    private SortingDefinition currentSortingDefinition;
    private GroupingDefinition currentGroupingDefinition;

    public FilterSortGroupViewModel(List<Project> projects, List<FilterDefinition> filterDefinitions, FilterCombinationType filterCombinationType, List<SortingDefinition> sortingDefinitions, List<GroupingDefinition> groupingDefinitions)
    {
      FilterDefinitions = new ObservableCollection<FilterDefinition>(filterDefinitions);
      this.filterCombinationType = filterCombinationType;
      SortingDefinitions = new ObservableCollection<SortingDefinition>(sortingDefinitions);
      GroupingDefinitions = new ObservableCollection<GroupingDefinition>(groupingDefinitions);

      // A filter condition gets no Order, so deleting one just removes it without renumbering.
      AddFilterDefinitionCommand = new ActionCommand(param => Add(FilterDefinitions, new FilterDefinition { ColumnType = FilterColumnTypes.First() }, x => CurrentFilterDefinition = x));
      DeleteFilterDefinitionCommand = new ActionCommand(param => FilterDefinitions.Remove(CurrentFilterDefinition), param => CurrentFilterDefinition != null);
      // Order takes the count before the add, so a list with orders 0 and 1 gets a new entry with
      // order 2 at its end.
      AddSortingDefinitionCommand = new ActionCommand(param => Add(SortingDefinitions, new SortingDefinition { ColumnType = ColumnTypes.First(), Order = SortingDefinitions.Count }, x => CurrentSortingDefinition = x));
      DeleteSortingDefinitionCommand = new ActionCommand(param => Delete(SortingDefinitions, CurrentSortingDefinition), param => CurrentSortingDefinition != null);
      // The colour cycles through the five GroupColors by position: with five groups present, the
      // sixth gets index 5 % 5 = 0 and so LightSteelBlue again.
      AddGroupingDefinitionCommand = new ActionCommand(param => Add(GroupingDefinitions, new GroupingDefinition { ColumnType = ColumnTypes.First(), Order = GroupingDefinitions.Count, Color = GroupColors[GroupingDefinitions.Count % GroupColors.Length] }, x => CurrentGroupingDefinition = x));
      DeleteGroupingDefinitionCommand = new ActionCommand(param => Delete(GroupingDefinitions, CurrentGroupingDefinition), param => CurrentGroupingDefinition != null);
    }

    /// <summary>
    /// The columns a filter condition can compare.
    /// </summary>
    public List<ColumnType> FilterColumnTypes { get; } = new List<ColumnType>
    {
      ColumnType.ProjectID, ColumnType.ProjectContractNumber, ColumnType.ProjectNumber, ColumnType.ProjectSolicitationNumber,
      ColumnType.ProjectName, ColumnType.ProjectCostAccount, ColumnType.ProjectAmount, ColumnType.ProjectTotalAmount,
      ColumnType.ProjectStatus, ColumnType.ProjectAwardDate, ColumnType.ProjectProjectManager, ColumnType.ProjectRegion
    };

    /// <summary>
    /// The columns the overview sorts and groups by: those named like a property of the project.
    /// </summary>
    public List<ColumnType> ColumnTypes { get; } = Enum.GetValues(typeof(ColumnType)).Cast<ColumnType>().Where(x => typeof(Project).GetProperty(x.ToString()) != null).ToList();

    /// <summary>
    /// These three lists hold every value of their enum, ordered by underlying value as
    /// Enum.GetValues returns them, and are built once per view model.
    /// </summary>
    public List<FilterRelation> FilterRelations { get; } = Enum.GetValues(typeof(FilterRelation)).Cast<FilterRelation>().ToList();

    public List<FilterCombinationType> FilterCombinationTypes { get; } = Enum.GetValues(typeof(FilterCombinationType)).Cast<FilterCombinationType>().ToList();

    public List<SortDirection> SortDirections { get; } = Enum.GetValues(typeof(SortDirection)).Cast<SortDirection>().ToList();

    /// <summary>
    /// The collections themselves never change after the constructor; only their entries do, and
    /// the view follows those through the collections' change notifications.
    /// </summary>
    public ObservableCollection<FilterDefinition> FilterDefinitions { get; }

    public ObservableCollection<SortingDefinition> SortingDefinitions { get; }

    public ObservableCollection<GroupingDefinition> GroupingDefinitions { get; }

    /// <summary>
    /// Like the Current properties below, the setter notifies only when the value differs.
    /// </summary>
    public FilterCombinationType FilterCombinationType
    {
      get => filterCombinationType;
      set
      {
        if (filterCombinationType != value)
        {
          filterCombinationType = value;
          OnPropertyChanged(() => FilterCombinationType);
        }
      }
    }

    public FilterDefinition CurrentFilterDefinition
    {
      get => currentFilterDefinition;
      set
      {
        if (currentFilterDefinition != value)
        {
          currentFilterDefinition = value;
          OnPropertyChanged(() => CurrentFilterDefinition);
        }
      }
    }

    public SortingDefinition CurrentSortingDefinition
    {
      get => currentSortingDefinition;
      set
      {
        if (currentSortingDefinition != value)
        {
          currentSortingDefinition = value;
          OnPropertyChanged(() => CurrentSortingDefinition);
        }
      }
    }

    public GroupingDefinition CurrentGroupingDefinition
    {
      get => currentGroupingDefinition;
      set
      {
        if (currentGroupingDefinition != value)
        {
          currentGroupingDefinition = value;
          OnPropertyChanged(() => CurrentGroupingDefinition);
        }
      }
    }

    public ICommand AddFilterDefinitionCommand { get; }

    public ICommand DeleteFilterDefinitionCommand { get; }

    public ICommand AddSortingDefinitionCommand { get; }

    public ICommand DeleteSortingDefinitionCommand { get; }

    public ICommand AddGroupingDefinitionCommand { get; }

    public ICommand DeleteGroupingDefinitionCommand { get; }

    /// <summary>
    /// Adding before selecting means the entry is already in the list when the selection moves to
    /// it.
    /// </summary>
    private static void Add<T>(ObservableCollection<T> list, T item, Action<T> select)
    {
      list.Add(item);
      select(item);
    }

    /// <summary>
    /// The entries after the deleted one move up, so the orders stay 0..n-1 in list order.
    /// </summary>
    private static void Delete<T>(ObservableCollection<T> list, T item) where T : ISortableItem
    {
      list.Remove(item);
      // Renumbering by position runs over the whole list, so it also holds when the item wasn't
      // found and Remove changed nothing.
      for (int index = 0; index < list.Count; index++)
      {
        list[index].Order = index;
      }
    }
  }
}
