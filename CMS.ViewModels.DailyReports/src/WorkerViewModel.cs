using CMS.Controllers.DailyReports;
using CMS.Model;

namespace CMS.ViewModels.DailyReports
{
    /// <summary>
    /// Dialog of a daily report's workers of a company on the day.
    /// </summary>
    public class WorkerViewModel : DailyReportRowViewModel
    {
        public WorkerViewModel(DailyReportsController manager, Worker item) : base(manager)
        {
            CurrentWorker = item;
        }

        public Worker CurrentWorker { get; }
    }
}
