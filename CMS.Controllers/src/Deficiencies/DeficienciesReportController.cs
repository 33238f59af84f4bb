/*
 * Hands the reports either the current deficiency (Single) or the given list (List). Both paths
 * build each row with the causer chosen in the module, which may be null. Details are loaded
 * before registration. A Single report with no current deficiency raises the "no item selected"
 * message instead of registering data. The filters from the constructor go to the base and are
 * passed on to the list registration.
 */
using System.Collections.Generic;
using CMS.Controllers.Reports;
using CMS.Controllers.Reports.DTO;
using CMS.Model;
using Company = CMS.Model.Company;
using Deficiency = CMS.Model.Deficiency;
using Report = CMS.Model.Report;

namespace CMS.Controllers.Deficiencies
{
    /// <summary>
    /// Feeds deficiencies to the reports: the current one or the list, with the state of the
    /// causer chosen in the module, if one is.
    /// </summary>
    public class DeficienciesReportController : ReportControllerBase
    {
        private readonly DeficienciesController manager;
        private readonly Deficiency currentDeficiency;
        private readonly Company causer;
        private readonly List<Deficiency> deficiencies;

        /// <summary>
        /// causer is used for every row, in the single report as well as the list; filters go to
        /// the base and come back as Filters.
        /// </summary>
        public DeficienciesReportController(DeficienciesController manager, Deficiency currentDeficiency, Company causer, List<Deficiency> deficiencies, params IUserControlFilter[] filters)
            : base(filters)
        {
            this.manager = manager;
            this.currentDeficiency = currentDeficiency;
            this.causer = causer;
            this.deficiencies = deficiencies;
        }

        /// <summary>for FastReport designer support only</summary>
        public DeficienciesReportController() : base(null)
        {
        }

        public override ReportDataType[] ReportTypes
        {
            get { return new[] { ReportDataType.List, ReportDataType.Single }; }
        }

        public override bool ProjectLogoRequired(ReportDataType dataType)
        {
            return true;
        }

        public override void RegisterData(Report report, FastReport.Report fastReport)
        {
            // A report has one data type, so at most one of the two branches runs; any other type
            // registers nothing.
            if (report.GetReportDataType() == ReportDataType.Single)
                RegisterDeficiency(report, fastReport);

            if (report.GetReportDataType() == ReportDataType.List)
                RegisterDeficiencies(report, fastReport);
        }

        private void RegisterDeficiency(Report report, FastReport.Report fastReport)
        {
            // With nothing selected, the user gets the message and no deficiency is loaded or
            // registered.
            if (currentDeficiency == null)
            {
                OnMessage(CMS.ResX.CMS.MessageNoItemSelectedError);
                return;
            }
            // The loader takes a list, so the single deficiency is wrapped in a one-element list.
            manager.LoadDeficiencyDetails(new List<Deficiency> { currentDeficiency });
            RegisterItem(report, fastReport, DummyHelper.GetDummy(currentDeficiency, causer, report.CultureInfo));
        }

        private void RegisterDeficiencies(Report report, FastReport.Report fastReport)
        {
            manager.LoadDeficiencyDetails(deficiencies);
            // Unlike the single report, the list is registered through RegisterList with the
            // module's Filters.
            RegisterList(report, fastReport, deficiencies, x => DummyHelper.GetDummy(x, causer, report.CultureInfo), Filters);
        }
    }
}
