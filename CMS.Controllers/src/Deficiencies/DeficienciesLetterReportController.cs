/*
 * Hands the reports the data for a serial letter to one company: the letter, the company, and
 * those deficiencies from the given list in which that company is among the causers. Everything is
 * collected when RegisterData runs, and only for the SerialLetter report type; any other type gets
 * nothing. Details for the whole list are loaded first, then the causer filter runs, and the kept
 * deficiencies are registered together.
 */
using System.Collections.Generic;
using System.Linq;
using CMS.Controllers.Reports.DTO;
using CMS.Model;
using Company = CMS.Model.Company;
using Deficiency = CMS.Model.Deficiency;
using ProjectLetter = CMS.Model.ProjectLetter;
using Report = CMS.Model.Report;

namespace CMS.Controllers.Deficiencies
{
    /// <summary>
    /// Feeds a serial letter to one causer to the reports: the letter, the company it goes to and
    /// the deficiencies the company caused, with its state in each.
    /// </summary>
    public class DeficienciesLetterReportController : ReportControllerBase
    {
        private readonly DeficienciesController manager;
        private readonly List<Deficiency> deficiencies;
        private readonly Company company;
        private readonly ProjectLetter letter;

        /// <summary>
        /// The list may also hold deficiencies of other causers; only RegisterData narrows it to
        /// the company.
        /// </summary>
        public DeficienciesLetterReportController(DeficienciesController manager, List<Deficiency> deficiencies, Company company, ProjectLetter letter)
            : base(null)
        {
            this.manager = manager;
            this.deficiencies = deficiencies;
            this.company = company;
            this.letter = letter;
        }

        /// <summary>for FastReport designer support only</summary>
        public DeficienciesLetterReportController() : base(null)
        {
        }

        public override ReportDataType[] ReportTypes
        {
            get { return new[] { ReportDataType.SerialLetter }; }
        }

        public override bool ProjectLogoRequired(ReportDataType dataType)
        {
            return true;
        }

        public override void RegisterData(Report report, FastReport.Report fastReport)
        {
            if (report.GetReportDataType() != ReportDataType.SerialLetter)
                return;

            // Loads details for the whole list before the filter below reads each deficiency's
            // Causers.
            manager.LoadDeficiencyDetails(deficiencies);
            RegisterItem(report, fastReport, DummyHelper.GetDummy(letter));
            RegisterItem(report, fastReport, DummyHelper.GetDummy(company, false, report.CultureInfo, null));
            // A deficiency is kept when any causer's company has the letter company's ID. For
            // company ID 7, a deficiency with causers 7 and 9 is kept, one with only 9 is dropped,
            // and a causer without a company compares null to 7 and does not count.
            var caused = deficiencies.Where(x => x.Causers.Any(y => y.Company?.ID == company.ID)).Select(x => DummyHelper.GetDummy(x, company, report.CultureInfo)).ToList();
            RegisterItems(report, fastReport, caused);
        }
    }
}
