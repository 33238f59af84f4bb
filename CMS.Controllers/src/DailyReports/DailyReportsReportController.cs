/*
 * Supplies FastReport with daily report data in one of three shapes, chosen by the report's data
 * type: a single report's details, a table of all given reports, or one summary row per company of
 * the project. Each path has the manager load what the DTOs need, converts model objects to report
 * DTOs through DummyHelper, and hands them to the base class to register. The two list paths run
 * the same loop: it raises progress events, keeps the UI responsive every 25 items, and registers
 * with the active filters at the end.
 */
using System;
using System.Collections.Generic;
using CMS.Controllers.Reports;
using CMS.Controllers.Reports.DTO;
using CMS.Model;
using CMS.WPF;
using FastReport;
using Company = CMS.Model.Company;
using DailyReport = CMS.Model.DailyReport;
using Report = FastReport.Report;

namespace CMS.Controllers.DailyReports
{
    public class DailyReportsReportController : ReportControllerBase
    {
        /// <summary>
        /// Source for the Details data type; its details are loaded only when it is not null.
        /// </summary>
        private readonly DailyReport currentDailyReport;
        /// <summary>
        /// Source for both the Tabular and the Companies data types; the Companies path copies it
        /// for each company rather than passing it directly.
        /// </summary>
        private readonly List<DailyReport> dailyReports;
        private readonly DailyReportsController manager;

        public DailyReportsReportController(DailyReportsController manager, DailyReport currentDailyReport, List<DailyReport> dailyReports, params IUserControlFilter[] filters)
            : base(filters)
        {
            this.manager = manager;
            this.currentDailyReport = currentDailyReport;
            this.dailyReports = dailyReports;
        }

        /// <summary>for FastReport designer support only</summary>
        public DailyReportsReportController() : base(null)
        {
        }

        public override ReportDataType[] ReportTypes
        {
            get
            {
                // Each of these three types has a branch in RegisterData; any other data type
                // registers nothing there.
                return new[] { ReportDataType.Tabular, ReportDataType.Details, ReportDataType.Companies };
            }
        }

        public override bool ProjectLogoRequired(ReportDataType dataType)
        {
            return true;
        }

        /// <summary>
        /// The checks are independent ifs on the same value, so exactly one branch runs for a
        /// listed type and none for an unlisted one.
        /// </summary>
        public override void RegisterData(Model.Report report, Report fastReport)
        {
            if (report.GetReportDataType() == ReportDataType.Details)
                RegisterDailyReport(report, fastReport);

            if (report.GetReportDataType() == ReportDataType.Tabular) //Tabular
                RegisterDailyReports(report, fastReport);

            if (report.GetReportDataType() == ReportDataType.Companies) //Companies
                RegisterCompanies(report, fastReport);
        }

        private void RegisterDailyReport(Model.Report report, Report fastReport)
        {
            // Details are loaded before the DTO is built so GetDummy sees them; a null report
            // skips loading but is still passed on.
            if (currentDailyReport != null)
                manager.LoadDailyReportDetails(new List<DailyReport>() {currentDailyReport});

            RegisterItem(report, fastReport, DummyHelper.GetDummy(currentDailyReport, report.CultureInfo, manager));
        }

        private void RegisterDailyReports(Model.Report report, Report fastReport)
        {
            List<Controllers.Reports.DTO.DailyReport> list = new List<Controllers.Reports.DTO.DailyReport>();

            OnProgressStart();

            // All details are loaded in one call before the loop, not once per report.
            manager.LoadDailyReportDetails(dailyReports);

            for (int index = 0; index < dailyReports.Count; index++)
            {
                // Pumps pending UI messages at indexes 0, 25, 50 and so on, so the window keeps
                // responding during long lists.
                if (index % 25 == 0)
                    ApplicationHelper.DoEvents();

                DailyReport current = dailyReports[index];
                list.Add(DummyHelper.GetDummy(current, report.CultureInfo, manager));
                // Progress is computed before the index advances: with 4 reports it reports 0, 25,
                // 50 and 75, never 100 inside the loop; OnProgressEnd closes the sequence.
                OnProgress((index * 100.0) / dailyReports.Count);
            }

            OnProgressEnd();

            RegisterItems(report, fastReport, list, Filters);
        }

        private void RegisterCompanies(Model.Report report, Report fastReport)
        {
            List<DailyReportCompany> list = new List<DailyReportCompany>();

            OnProgressStart();

            // Companies come from the manager's current project, not from the reports in the list.
            List<Company> companies = manager.GetCompanies(manager.ProjectID);

            for (int index = 0; index < companies.Count; index++)
            {
                if (index % 25 == 0)
                    ApplicationHelper.DoEvents();

                Company current = companies[index];

                // Each company gets its own shallow copy of the report list, so reordering or
                // removing items inside GetDummy cannot affect dailyReports or the next company.
                list.Add(DummyHelper.GetDummy(current, new List<DailyReport>(dailyReports)));
                OnProgress((index * 100.0) / companies.Count);
            }

            OnProgressEnd();

            RegisterItems(report, fastReport, list, Filters);
        }
    }
}
