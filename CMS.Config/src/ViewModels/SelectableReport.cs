using CMS.Model;
using CMS.WPF.MVVM;

namespace CMS.Config.ViewModels
{
    /// <summary>
    /// A report file offered for import, ticked when it is to be imported.
    /// </summary>
    public class SelectableReport : SelectableItem<Report>
    {
        public SelectableReport(Report report) : base(report)
        {
        }

        public Report Report => Item;
    }
}
