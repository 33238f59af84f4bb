using System.Windows.Controls;

namespace CMS.WPF.Controls
{
    /// <summary>
    /// The data grid of the module panels and dialogs; its columns are the tagged column types
    /// DataGridTextColumnEx and DataGridCheckBoxColumnEx that the view models build.
    /// </summary>
    public class DataGridEx : DataGrid
    {
    }
}
