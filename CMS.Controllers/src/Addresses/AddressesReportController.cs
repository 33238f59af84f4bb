/*
 * Feeds company address data into FastReport in one of three shapes: a list of companies, or one
 * company's details with or without employee photos. RegisterData picks the shape from the
 * report's data type and calls the matching private method. That method loads company details
 * through the manager, turns each company into a DTO with DummyHelper, and passes it to the base
 * class's RegisterItem or RegisterItems. The regular list path uses the manager and the companies
 * list, which only the first constructor sets.
 */
using CMS.Controllers.Reports;
using CMS.Controllers.Reports.DTO;
using CMS.Model;

using CMS.WPF;

using FastReport;

using System.Collections.Generic;

using Company = CMS.Model.Company;
using Report = CMS.Model.Report;

namespace CMS.Controllers.Addresses
{
    /// <summary>
    /// Holds the company for the single-item reports, the list for the regular report, and the
    /// AddressesController used both to load details and to build DTOs.
    /// </summary>
    public class AddressesReportController : ReportControllerBase
    {
        #region Fields

        private readonly Company currentCompany;
        private readonly List<Company> companies;

        private readonly AddressesController manager;

        #endregion

        #region Constructors

        public AddressesReportController(AddressesController manager, Company currentCompany, List<Company> companies, params IUserControlFilter[] filters)
            : base(filters)
        {
            this.manager = manager;
            this.currentCompany = currentCompany;
            this.companies = companies;
        }

        public AddressesReportController()
            : base(null)
        {
        }

        #endregion

        #region Public Properties

        public override ReportDataType[] ReportTypes
        {
            get
            {
                return new[]
                {
                    ReportDataType.Regular,
                    ReportDataType.CompanyDetails,
                    ReportDataType.CompanyDetailsWithPhotos,
                };
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The two company detail types describe one company, so only they count as single-item,
        /// while Regular covers the whole list.
        /// </summary>
        public override bool IsSingleItemDataType(ReportDataType dataType)
        {
            return (dataType == ReportDataType.CompanyDetails)
                || (dataType == ReportDataType.CompanyDetailsWithPhotos);
        }

        public override void RegisterData(Report report, FastReport.Report fastReport)
        {
            // The three checks are independent, so a data type outside ReportTypes registers no
            // data at all.
            if (ReportsHelper.GetReportDataType(report) == ReportDataType.CompanyDetails)
                RegisterCompany(report, fastReport);

            if (ReportsHelper.GetReportDataType(report) == ReportDataType.Regular)
                RegisterCompanies(report, fastReport);

            if (ReportsHelper.GetReportDataType(report) == ReportDataType.CompanyDetailsWithPhotos)
                RegisterCompanyWithEmployeePhotos(report, fastReport);
        }

        #endregion

        #region Implementation

        private void RegisterCompany(Report report, FastReport.Report fastReport)
        {
            // With no current company, detail loading is skipped, but null is still passed on to
            // DummyHelper and RegisterItem.
            if (currentCompany != null)
                manager.LoadCompanyDetails(new List<Company>() { currentCompany });

            RegisterItem(report, fastReport, DummyHelper.GetDummy(currentCompany, false, report.CultureInfo, manager));
        }

        private void RegisterCompanies(Report report, FastReport.Report fastReport)
        {
            var dummies = new List<Reports.DTO.Company>();

            OnProgressStart();

            // Details for every company are loaded in one batch before the loop, so each GetDummy
            // call works on loaded data.
            manager.LoadCompanyDetails(companies);

            for (var i = 0; i < companies.Count; i++)
            {
                // UI events are pumped at i = 0, 25, 50 and so on, so a long list does not freeze
                // the window.
                if ((i % 25) == 0)
                    ApplicationHelper.DoEvents();

                var company = companies[i];
                dummies.Add(DummyHelper.GetDummy(company, false, report.CultureInfo, manager));
                // Progress is reported before counting the current item, so 4 companies report 0,
                // 25, 50 and 75, and OnProgressEnd closes the run.
                OnProgress((i * 100.0) / companies.Count);
            }

            OnProgressEnd();

            // Only the list report passes the base filters along with its items.
            RegisterItems(report, fastReport, dummies, Filters);
        }

        private void RegisterCompanyWithEmployeePhotos(Report report, FastReport.Report fastReport)
        {
            if (currentCompany != null)
                manager.LoadCompanyDetails(new List<Company>() { currentCompany });

            // Differs from RegisterCompany only in the true flag passed to GetDummy.
            RegisterItem(report, fastReport, DummyHelper.GetDummy(currentCompany, true, report.CultureInfo, manager));
        }

        #endregion
    }
}
