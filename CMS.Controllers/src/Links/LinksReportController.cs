/*
 * Turns the rows shown in the links module into one report item each and registers them for the
 * List report type only.
 */
using System.Collections.Generic;
using CMS.Controllers.Reports.DTO;
using CMS.Model;
using Link = CMS.Model.Link;
using Report = CMS.Model.Report;

namespace CMS.Controllers.Links
{
    /// <summary>
    /// Feeds the links shown in the module to the reports.
    /// </summary>
    public class LinksReportController : ReportControllerBase
    {
        /// <summary>
        /// The rows as the module shows them, in that order.
        /// </summary>
        private readonly List<Link> rows;

        public LinksReportController(List<Link> rows)
            : base(null)
        {
            this.rows = rows;
        }

        /// <summary>for FastReport designer support only</summary>
        public LinksReportController() : base(null)
        {
        }

        public override ReportDataType[] ReportTypes
        {
            get { return new[] { ReportDataType.List }; }
        }

        public override void RegisterData(Report report, FastReport.Report fastReport)
        {
            if (report.GetReportDataType() == ReportDataType.List)
                RegisterItems(report, fastReport, rows.ConvertAll(x => DummyHelper.GetDummy(x, report.CultureInfo)));
        }
    }
}
