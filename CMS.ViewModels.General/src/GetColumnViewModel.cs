/*
 * Offers a list of column types to pick from and holds the chosen one; SelectedItem raises no
 * change notification.
 */
using CMS.Model;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;

namespace CMS.ViewModels.General;

public class GetColumnViewModel(List<ColumnType> columns) : ViewModel
{
    public List<ColumnType> Items { get; private set; } = columns;
    public ColumnType SelectedItem { get; set; }
}
