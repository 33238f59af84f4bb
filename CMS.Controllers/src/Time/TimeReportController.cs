/*
 * Feeds time-sheet days to the report engine, offering only list reports. The constructor stores
 * the controller and the days. For a list report, RegisterData maps each day through DummyHelper
 * together with that day's performances from the controller, in the report's culture. It then
 * registers the result with the filters passed in.
 */
using System.Collections.Generic;
using CMS.Controllers.Reports;
using CMS.Controllers.Reports.DTO;
using CMS.Model;
using Report = CMS.Model.Report;
using TimeDay = CMS.Model.TimeDay;

namespace CMS.Controllers.Time
{
    /// <summary>
    /// Feeds the days of the time sheet, with the work on the projects, to the reports.
    /// </summary>
    public class TimeReportController : ReportControllerBase
    {
        private readonly TimeController manager;
        private readonly List<TimeDay> days;

        public TimeReportController(TimeController manager, List<TimeDay> days, params IUserControlFilter[] filters)
            : base(filters)
        {
            this.manager = manager;
            this.days = days;
        }

        /// <summary>for FastReport designer support only</summary>
        public TimeReportController() : base(null)
        {
        }

        public override ReportDataType[] ReportTypes
        {
            get { return new[] { ReportDataType.List }; }
        }

        public override void RegisterData(Report report, FastReport.Report fastReport)
        {
            // A report of any other data type registers nothing.
            if (report.GetReportDataType() == ReportDataType.List)
                RegisterList(report, fastReport, days, x => DummyHelper.GetDummy(x, manager.GetPerformances(x), report.CultureInfo), Filters);
        }
    }
}
