/*
 * Hands the reports either the minutes of the current meeting (Single) or a list of meeting items
 * (List). The same items list serves both: it is bundled into the minutes in the single case and
 * makes up the rows in the list case. Meeting details are loaded only for the minutes, and the
 * module's filters apply only to the list.
 */
using System.Collections.Generic;
using CMS.Controllers.Reports;
using CMS.Controllers.Reports.DTO;
using CMS.Model;
using Meeting = CMS.Model.Meeting;
using Report = CMS.Model.Report;

namespace CMS.Controllers.Meetings
{
    /// <summary>
    /// Feeds meetings to the reports: the minutes of the current meeting with the items printed,
    /// or the list of those items.
    /// </summary>
    public class MeetingsReportController : ReportControllerBase
    {
        private readonly MeetingsController manager;
        private readonly Meeting currentMeeting;
        /// <summary>
        /// Used by both reports: inside the minutes for Single, as the rows for List.
        /// </summary>
        private readonly List<MeetingItemBase> items;

        public MeetingsReportController(MeetingsController manager, Meeting currentMeeting, List<MeetingItemBase> items, params IUserControlFilter[] filters)
            : base(filters)
        {
            this.manager = manager;
            this.currentMeeting = currentMeeting;
            this.items = items;
        }

        /// <summary>for FastReport designer support only</summary>
        public MeetingsReportController() : base(null)
        {
        }

        public override ReportDataType[] ReportTypes
        {
            get { return new[] { ReportDataType.Single, ReportDataType.List }; }
        }

        public override bool ProjectLogoRequired(ReportDataType dataType)
        {
            return true;
        }

        public override void RegisterData(Report report, FastReport.Report fastReport)
        {
            if (report.GetReportDataType() == ReportDataType.Single)
                RegisterMeeting(report, fastReport);

            if (report.GetReportDataType() == ReportDataType.List)
                RegisterMeetingItems(report, fastReport);
        }

        private void RegisterMeeting(Report report, FastReport.Report fastReport)
        {
            // With no meeting selected, the message is raised and nothing is loaded or registered.
            if (currentMeeting == null)
            {
                OnMessage(CMS.ResX.CMS.MessageNoItemSelectedError);
                return;
            }
            // Details are loaded before the item is built so that it sees them.
            manager.LoadMeetingDetails(currentMeeting);
            RegisterItem(report, fastReport, DummyHelper.GetDummy(currentMeeting, items, report.CultureInfo));
        }

        private void RegisterMeetingItems(Report report, FastReport.Report fastReport)
        {
            // The list needs no current meeting and loads no details; each item is built alone
            // with the report's culture.
            RegisterList(report, fastReport, items, x => DummyHelper.GetDummy(x, report.CultureInfo), Filters);
        }
    }
}
