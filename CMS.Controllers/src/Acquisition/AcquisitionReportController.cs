/*
 * Supplies FastReport with opportunity data for three report kinds. RegisterData picks one of
 * three registration paths based on the report's data type. Each path first loads details through
 * the shared AcquisitionController. It then turns opportunities or their items into DTOs, skipping
 * any whose region the manager does not allow to print, and passes the DTO list to the base-class
 * registration. The single-opportunity path uses the selected opportunity, while the list paths
 * walk the opportunity list and report progress.
 */
using System;
using System.Collections.Generic;
using CMS.Controllers.Reports;
using Dummy = CMS.Controllers.Reports.DTO;
using CMS.ResX;
using CMS.Model;
using FastReport;
using Report = CMS.Model.Report;
using CMS.WPF;

namespace CMS.Controllers.Acquisition
{
    /// <summary>
    /// Acquisition report controller
    /// </summary>
    public class AcquisitionReportController : ReportControllerBase
    {
        private readonly Opportunity currentOpportunity;
        private readonly List<Opportunity> opportunities;
        /// <summary>
        /// Handles the print-permission checks and detail loading; stays null when the
        /// parameterless constructor is used.
        /// </summary>
        private readonly AcquisitionController manager;

        public AcquisitionReportController(AcquisitionController manager, Opportunity currentOpportunity, List<Opportunity> opportunities, params IUserControlFilter[] filters)
            : base(filters)
        {
            this.manager = manager;
            this.currentOpportunity = currentOpportunity;
            this.opportunities = opportunities;
        }

        /// <summary>Initializes a new instance of the <see cref="AcquisitionReportController" /> class.</summary>
        public AcquisitionReportController() : base(null) { }

        /// <summary>Gets the report types</summary>
        public override ReportDataType[] ReportTypes
        {
            // A new array is built on every read.
            get { return new[]
            {
                ReportDataType.OPPORTUNITIES,
                ReportDataType.OPPORTUNITIES_ITEMS,
                ReportDataType.OPPORTUNITY };
            }
        }

        /// <summary>Registers the data.</summary>
        /// <param name="report">The report.</param>
        /// <param name="fastReport">The fast report.</param>
        public override void RegisterData(Report report, FastReport.Report fastReport)
        {
            // A data type other than these three registers nothing.
            var reportType = report.GetReportDataType();
            if (reportType == ReportDataType.OPPORTUNITY) RegisterOpportunity(report, fastReport);
            if (reportType == ReportDataType.OPPORTUNITIES) RegisterOpportunities(report, fastReport);
            if (reportType == ReportDataType.OPPORTUNITIES_ITEMS) RegisterOpportunityItems(report, fastReport);
        }

        /// <summary>Registers the opportunity.</summary>
        private void RegisterOpportunity(Report report, FastReport.Report fastReport)
        {
            // With nothing selected, a message is raised and no data is registered.
            if (currentOpportunity == null)
            {
                OnMessage(CMS.ResX.CMS.MessageNoItemSelectedError);
                return;
            }
            // A region the user may not print ends the method silently, with no message.
            if(!manager.CanPrint(currentOpportunity.Region)) return;
            // Details are loaded through a one-element list before GetDummy reads the opportunity.
            manager.LoadOpportunityDetails(new List<Opportunity> {currentOpportunity});
            RegisterItem(report, fastReport, 
                Dummy.DummyHelper.GetDummy(currentOpportunity, report.CultureInfo));
        }

        /// <summary>Registers the opportunities.</summary>
        private void RegisterOpportunities(Report report, FastReport.Report fastReport)
        {
            var items = new List<Dummy.Opportunity>();
            OnProgressStart();
            manager.LoadOpportunityDetails(opportunities);
            for (var i = 0; i < opportunities.Count; i++)
            {
                var currentItem = opportunities[i];
                // DoEvents runs once per 25 items, at indices 0, 25, 50 and so on.
                if (i % 25 == 0) ApplicationHelper.DoEvents();
                //if item is in region user has no rights to print - skip it
                if (manager.CanPrint(currentItem.Region))
                    items.Add(Dummy.DummyHelper.GetDummy(currentItem, report.CultureInfo));
                // Progress uses the index before it is incremented, so four opportunities report
                // 0, 25, 50 and 75, never 100. An empty list skips the loop, so there is no
                // division by zero.
                OnProgress(i*100.0 / opportunities.Count);
            }
            OnProgressEnd();
            // Only this path passes the constructor's filters to registration.
            RegisterItems(report, fastReport, items, Filters);
        }

        /// <summary>Registers the opportunity items.</summary>
        private void RegisterOpportunityItems(Report report, FastReport.Report fastReport)
        {
            var items = new List<Dummy.OpportunityDateItem>();
            OnProgressStart();
            manager.LoadOpportunityDetails(opportunities);
            for (var i = 0; i < opportunities.Count; i++)
            {
                var currentItemItem = opportunities[i];
                if (i % 25 == 0) ApplicationHelper.DoEvents();
                //if item is in region user has no rights to print - skip it
                if (manager.CanPrint(currentItemItem.Region))
                    foreach (var item in currentItemItem.Items)
                    {
                        // Each printable opportunity adds one DTO per item, so three opportunities
                        // with two items each give six rows.
                        items.Add(Dummy.DummyHelper.GetDummy(item, report.CultureInfo));
                    }
                OnProgress(i * 100.0 / opportunities.Count);
            }
            OnProgressEnd();
            RegisterItems(report, fastReport, items);
        }
    }
}
