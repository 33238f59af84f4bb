using CMS.Controllers.DailyReports;
using CMS.Model;
using System.Collections.Generic;

namespace CMS.ViewModels.DailyReports
{
    /// <summary>
    /// Dialog of a daily report's work item: the company, the WBS item, what was done and where.
    /// </summary>
    public class WorkItemViewModel : DailyReportRowViewModel
    {
        public WorkItemViewModel(DailyReportsController manager, WorkItem item) : base(manager)
        {
            CurrentWorkItem = item;
            WBSItems = manager.GetAllWBSItems();
            // The places already named in the project, offered for the location.
            Locations = manager.GetLocations();
        }

        public WorkItem CurrentWorkItem { get; }

        public List<WBSItem> WBSItems { get; }

        public List<string> Locations { get; }
    }
}
