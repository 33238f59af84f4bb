/*
 * Builds an ordered, editable list of column entries for one module by merging the module's
 * default columns with the user's saved column settings, lets the user reorder them with up/down
 * commands or drag and drop, and writes the result back to user settings. SetColumns runs once in
 * the constructor and renumbers the entries 0..n-1. Each move changes Order values, then
 * RefreshColumns rebuilds the collection sorted by Order while keeping the selection. SaveColumns
 * replaces every saved definition of the module with one per entry.
 */
using CMS.Model;
using ES.Tools.Core.MVVM;
using GongSolutions.Wpf.DragDrop;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace CMS.ViewModels.General;

public class EditColumnsViewModel : ViewModel, IDropTarget
{
    /// <summary>
    /// Module whose columns are edited; it filters the saved settings when loading and tags every
    /// definition written by SaveColumns.
    /// </summary>
    private readonly ModuleType module;
    private ColumnModel? selectedColumn;

    public EditColumnsViewModel(ModuleType module)
    {
        this.module = module;

        // Columns is assigned here, so it must run before the commands exist, because their
        // CanExecute predicates read Columns.
        SetColumns();

        MoveColumnUpCommand = new ActionCommand(param => MoveColumnUpCommandExecute(), param => MoveColumnUpCommandCanExecute);
        MoveColumnDownCommand = new ActionCommand(param => MoveColumnDownCommandExecute(), param => MoveColumnDownCommandCanExecute);
    }

    /// <summary>
    /// Reassigned only in SetColumns; afterwards the same instance is cleared and refilled, never
    /// replaced.
    /// </summary>
    public ObservableCollection<ColumnModel> Columns { get; private set; }
    public ColumnModel? SelectedColumn
    {
        get => selectedColumn;
        set
        {
            // Notification is raised only on a real change, so re-selecting the same entry does
            // not trigger bindings.
            if (selectedColumn != value)
            {
                selectedColumn = value;
                OnPropertyChanged(nameof(SelectedColumn));
            }
        }
    }

    /// <summary>
    /// Drops all saved definitions of this module first, so entries removed from the defaults
    /// cannot linger and no type appears twice.
    /// </summary>
    public void SaveColumns()
    {
        // Remove all columns for this module
        UserSettingsHelper.Settings.Columns.RemoveAll(x => x.Module == module);

        foreach (ColumnModel column in Columns)
        {
            // Type and width come from the default definition held by the entry; visibility comes
            // from its checkbox and Order is the value currently shown.
            ColumnDefinition modelColumn = new ColumnDefinition
            {
                ColumnType = column.Column.ColumnType,
                IsReadOnly = column.IsReadOnly,
                IsVisible = column.IsChecked,
                Module = module,
                Order = column.Order,
                Width = column.Column.Width
            };

            // Add column to properties
            UserSettingsHelper.Settings.Columns.Add(modelColumn);

            // Save user settings
            UserSettingsHelper.Save();
        }
    }

    #region MoveColumnUpCommand
    public ICommand MoveColumnUpCommand { get; }
    private void MoveColumnUpCommandExecute()
    {
        // Swaps places with the neighbour one position higher: with the selection at Order 3, the
        // entry at 2 becomes 3 and the selection becomes 2. If no entry has Order 2, only the
        // selection moves. The ! relies on CanExecute having checked for a selection.
        int itemOrder = SelectedColumn!.Order;

        ColumnModel? column = Columns.FirstOrDefault(x => x.Order == itemOrder - 1);
        if (column is not null)
        {
            column.Order++;
        }

        // Füge Item 1 Position nach oben hinzu
        SelectedColumn!.Order--;

        // Re-sorts the collection so the view shows the new Order values.
        RefreshColumns();
    }
    private bool MoveColumnUpCommandCanExecute
    {
        get
        {
            // Min throws on an empty sequence, so an empty list must be answered before it.
            if (Columns.Count == 0)
            {
                return false;
            }

            // The variable named maxOrder holds the smallest Order, so the top entry cannot move
            // further up.
            int maxOrder = Columns.Min(x => x.Order);

            return SelectedColumn is not null && SelectedColumn.Order > maxOrder;
        }
    }
    #endregion

    #region MoveColumnDownCommand
    public ICommand MoveColumnDownCommand { get; }
    private void MoveColumnDownCommandExecute()
    {
        // Mirror of the up move: with the selection at 3, the entry at 4 becomes 3 and the
        // selection becomes 4.
        int itemOrder = SelectedColumn!.Order;

        ColumnModel? column = Columns.FirstOrDefault(x => x.Order == itemOrder + 1);
        if (column is not null)
        {
            column.Order--;
        }

        // Add Item 1 position down
        SelectedColumn!.Order++;

        RefreshColumns();
    }
    private bool MoveColumnDownCommandCanExecute
    {
        get
        {
            // Max throws on an empty sequence, hence this guard.
            if (Columns.Count == 0)
            {
                return false;
            }

            // Finde maximale Nummer
            int maxOrder = Columns.Max(x => x.Order);

            return SelectedColumn is not null && SelectedColumn.Order < maxOrder;
        }
    }
    #endregion

    /// <summary>
    /// Each default column becomes one entry, in factory order; saved definitions whose type has no
    /// default column are ignored.
    /// </summary>
    private void SetColumns()
    {
        List<ColumnModel> columns = [];

        List<ColumnDefinition> modelColumns = UserSettingsHelper.Settings.Columns
            .Where(x => x.Module == module)
            .ToList();

        // Get default columns for current module type
        ColumnFactory columnFactory = new ColumnFactory(module);
        List<ColumnDefinition> defaultColumns = columnFactory.GetColumns();

        // Korrigiert die Reihenfolge auf der Basis der Daten
        int nextOrder = 0;
        foreach (ColumnDefinition column in defaultColumns)
        {
            // Matching is by column type only, so the first saved definition of a type wins.
            ColumnDefinition? modelColumn = modelColumns.FirstOrDefault(x => x.ColumnType == column.ColumnType);

            string columnHeader = columnFactory.GetColumnHeaderForConfigDialog(column.ColumnType);

            // Without a saved definition a column is unchecked and placed after all saved ones:
            // with 5 saved definitions, the first two unsaved columns get Order 5 and 6.
            ColumnModel columnModel = new(column, columnHeader)
            {
                IsChecked = modelColumn?.IsVisible ?? false,
                Order = modelColumn?.Order ?? modelColumns.Count + nextOrder++
            };

            // For the Projects module, columns whose type name starts with "Employee" get 100
            // added, so they sort after the others before renumbering.
            if (column.Module == ModuleType.Projects)
            {
                // Check if column name starts with "Employee"
                if (column.ColumnType.ToString().StartsWith("Employee"))
                {
                    columnModel.Order += 100;
                }
            }

            // Ticking or unticking a checkbox also selects that entry, so the move commands act on
            // it.
            columnModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler((sender, args) =>
            {
                if (args.PropertyName == nameof(ColumnModel.IsChecked))
                {
                    SelectedColumn = sender as ColumnModel;
                }
            });

            columns.Add(columnModel);
        }

        // Initialisierung wichtig, da die Datenbindung auf den Change der Collection wartet
        Columns = [];
        int order = 0;
        // OrderBy is a stable sort, so equal Order values keep factory order; renumbering leaves
        // contiguous values, which the up/down moves expect when they look for Order ±1.
        foreach (ColumnModel column in columns.OrderBy(x => x.Order))
        {
            Columns.Add(column);
            column.Order = order++;
        }
    }
    /// <summary>
    /// Rebuilds the collection in Order sequence. The selection is stored first and restored after,
    /// because a two-way bound list can push null into SelectedColumn when its items are cleared.
    /// </summary>
    private void RefreshColumns()
    {
        List<ColumnModel> tempColumns = [.. Columns];
        ColumnModel? tempColumn = SelectedColumn;

        Columns.Clear();
        foreach (ColumnModel column in tempColumns.OrderBy(x => x.Order))
        {
            Columns.Add(column);
        }

        SelectedColumn = tempColumn;
    }

    #region Drag & Drop
    public void DragEnter(IDropInfo dropInfo)
    { }
    public void DragLeave(IDropInfo dropInfo)
    { }
    /// <summary>
    /// A drop is offered only for a column entry dragged over a different entry with the insert
    /// position exactly before it; otherwise Effects stays unset and the drop is refused.
    /// </summary>
    public void DragOver(IDropInfo dropInfo)
    {
        if (dropInfo.Data is ColumnModel sourceItem)
        {
            if (dropInfo.TargetItem is ColumnModel targetItem)
            {
                if (sourceItem != targetItem)
                {
                    if (dropInfo.InsertPosition == RelativeInsertPosition.BeforeTargetItem)
                    {
                        dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
                        dropInfo.Effects = DragDropEffects.Copy;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Shifts the target and every entry after it down by one, then gives the dragged entry the
    /// target's old Order. Dragging entry 4 onto entry 1 in 0..4: entries 1..4 become 2..5, the
    /// dragged one then takes 1, giving 0..4 again. Values are not renumbered, so dragging entry 1
    /// before entry 3 leaves 0,2,3,4,5. The ! casts rely on DragOver having accepted only column
    /// entries.
    /// </summary>
    public void Drop(IDropInfo dropInfo)
    {
        ColumnModel sourceItem = (dropInfo.Data as ColumnModel)!;
        int targetOrder = (dropInfo.TargetItem as ColumnModel)!.Order;

        // Move order entries by one to make space for new one
        foreach (ColumnModel column in Columns)
        {
            if (column.Order >= targetOrder)
            {
                column.Order++;
            }
        }

        // Set new order of element
        sourceItem.Order = targetOrder;

        RefreshColumns();
    }
    #endregion
}
