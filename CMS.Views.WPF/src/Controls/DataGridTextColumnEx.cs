using System.Windows.Controls;

namespace CMS.WPF.Controls
{
    /// <summary>
    /// A text column with a tag (see ITaggableDataGridColumn).
    /// </summary>
    public class DataGridTextColumnEx : DataGridTextColumn, ITaggableDataGridColumn
    {
        public object Tag { get; set; }
    }
}
