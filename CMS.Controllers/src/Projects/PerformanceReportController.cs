/*
 * Hands one month's performance data to a report. The constructor stores the month and list, and
 * RegisterData turns them into one object through DummyHelper.GetDummy, then passes it to
 * RegisterItem.
 */
using CMS.Controllers.Reports;
using CMS.Model;
using System.Collections.Generic;
using Dummy = CMS.Controllers.Reports.DTO;

namespace CMS.Controllers.Projects
{
    /// <summary>
    /// Устанавливает данные и передает их отчету о выполнении показателей
    /// </summary>
    public class PerformanceReportController : ReportControllerBase
    {
        private readonly PerformanceMonth currentMonth;
        private readonly List<Performance> performances;

        /// <summary>
        /// Only month reports ask for the project logo; None reports do not.
        /// </summary>
        public override bool ProjectLogoRequired(ReportDataType dataType)
        {
            return dataType == ReportDataType.Month;
        }

        public PerformanceReportController(PerformanceMonth currentMonth, List<Performance> performances, params IUserControlFilter[] filters) : base(filters)
        {
            this.currentMonth = currentMonth;
            this.performances = performances;
        }

        /// <summary>
        /// Leaves currentMonth and performances null, so any later registration passes nulls to
        /// GetDummy.
        /// </summary>
        public PerformanceReportController() : base(null)
        {
        }

        public override ReportDataType[] ReportTypes => new ReportDataType[] { ReportDataType.None, ReportDataType.Month };

        public override void RegisterData(Report report, FastReport.Report fastReport)
        {
            // None and Month both go to the same month registration; any other type registers
            // nothing.
            if (report.GetReportDataType() == ReportDataType.Month || report.GetReportDataType() == ReportDataType.None)
                RegisterMonth(report, fastReport);
        }


        private void RegisterMonth(Report report, FastReport.Report fastReport)
        {
            RegisterItem(report, fastReport, Dummy.DummyHelper.GetDummy(currentMonth, performances));
        }
    }
}
