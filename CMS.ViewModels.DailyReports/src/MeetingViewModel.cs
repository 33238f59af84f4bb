using CMS.Controllers.DailyReports;
using CMS.Model;

namespace CMS.ViewModels.DailyReports
{
    /// <summary>
    /// Dialog of a meeting held on the day of a daily report: its type, header, place, time and
    /// comments.
    /// </summary>
    public class MeetingViewModel : DailyReportRowViewModel
    {
        public MeetingViewModel(DailyReportsController manager, DailyReportMeeting item) : base(manager)
        {
            CurrentMeeting = item;
        }

        public DailyReportMeeting CurrentMeeting { get; }
    }
}
