using CMS.Controllers.DailyReports;
using CMS.Model;

namespace CMS.ViewModels.DailyReports
{
    /// <summary>
    /// Dialog of a daily report's disturbance of the work, and the company it concerns.
    /// </summary>
    public class DistortionViewModel : DailyReportRowViewModel
    {
        public DistortionViewModel(DailyReportsController manager, Distortion item) : base(manager)
        {
            CurrentDistortion = item;
        }

        public Distortion CurrentDistortion { get; }
    }
}
