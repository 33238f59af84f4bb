using System.Windows.Controls;

namespace CMS.WPF.Controls
{
    /// <summary>
    /// A check box column with a tag (see ITaggableDataGridColumn).
    /// </summary>
    public class DataGridCheckBoxColumnEx : DataGridCheckBoxColumn, ITaggableDataGridColumn
    {
        public object Tag { get; set; }
    }
}
