using System.Windows;
using System.Windows.Controls;

namespace CMS.WPF.Controls
{
    /// <summary>
    /// A data grid column that carries a tag, the column type it shows, so that its width,
    /// visibility and position can be saved to the settings entry of that column type.
    /// </summary>
    public interface ITaggableDataGridColumn
    {
        object Tag { get; set; }

        DataGridLength Width { get; }

        int DisplayIndex { get; }

        Visibility Visibility { get; }
    }
}
