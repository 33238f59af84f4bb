/*
 * Hands concrete report data to FastReport reports. The controller built by the module holds the
 * manager, the current placement and the lists on screen. RegisterData picks the single or list
 * path by the report's data type. Each path first loads the navigations through
 * ConcreteReportsController, so the DummyHelper objects built from the entities have their related
 * data. The report then receives those objects.
 */
using System.Collections.Generic;
using CMS.Controllers.Reports.DTO;
using CMS.Model;
using ConcreteDeliverySlip = CMS.Model.ConcreteDeliverySlip;
using ConcretePlacement = CMS.Model.ConcretePlacement;
using ConcreteTest = CMS.Model.ConcreteTest;
using Report = CMS.Model.Report;

namespace CMS.Controllers.ConcreteReports
{
    /// <summary>
    /// Feeds the concrete report to the reports: the current placement with the delivery slips
    /// and tests shown, or the list of placements.
    /// </summary>
    public class ConcreteReportsReportController : ReportControllerBase
    {
        /// <summary>
        /// Used only to load details of the given entities before they are turned into report
        /// objects.
        /// </summary>
        private readonly ConcreteReportsController manager;
        private readonly ConcretePlacement currentPlacement;
        private readonly List<ConcretePlacement> placements;
        /// <summary>
        /// The delivery slips and tests shown for the current placement, registered as they are
        /// given.
        /// </summary>
        private readonly List<ConcreteDeliverySlip> deliverySlips;
        private readonly List<ConcreteTest> tests;

        public ConcreteReportsReportController(ConcreteReportsController manager, ConcretePlacement currentPlacement, List<ConcretePlacement> placements, List<ConcreteDeliverySlip> deliverySlips, List<ConcreteTest> tests)
            : base(null)
        {
            this.manager = manager;
            this.currentPlacement = currentPlacement;
            this.placements = placements;
            this.deliverySlips = deliverySlips;
            this.tests = tests;
        }

        /// <summary>for FastReport designer support only</summary>
        public ConcreteReportsReportController() : base(null)
        {
        }

        public override ReportDataType[] ReportTypes
        {
            // Reports can show one placement with its slips and tests, or the list of placements.
            get { return new[] { ReportDataType.Single, ReportDataType.List }; }
        }

        public override bool ProjectLogoRequired(ReportDataType dataType)
        {
            return true;
        }

        /// <summary>
        /// Only Single and List register data; any other data type registers nothing.
        /// </summary>
        public override void RegisterData(Report report, FastReport.Report fastReport)
        {
            if (report.GetReportDataType() == ReportDataType.Single)
                RegisterPlacement(report, fastReport);

            if (report.GetReportDataType() == ReportDataType.List)
                RegisterPlacements(report, fastReport);
        }

        private void RegisterPlacement(Report report, FastReport.Report fastReport)
        {
            // With no current placement the user gets a message and no data is registered.
            if (currentPlacement == null)
            {
                OnMessage(CMS.ResX.CMS.MessageNoItemSelectedError);
                return;
            }
            // Details are loaded before the report objects are built, so the placement's slips,
            // WBS item and concrete, and each slip's components, are filled.
            manager.LoadConcretePlacementDetails(new List<ConcretePlacement> { currentPlacement });
            manager.LoadDeliverySlipDetails(deliverySlips);
            RegisterItem(report, fastReport, DummyHelper.GetDummy(currentPlacement, report.CultureInfo));
            RegisterItems(report, fastReport, deliverySlips.ConvertAll(x => DummyHelper.GetDummy(x, report.CultureInfo)));
            // Tests are converted without the report's culture, unlike the placement and the
            // slips.
            RegisterItems(report, fastReport, tests.ConvertAll(DummyHelper.GetDummy));
        }

        private void RegisterPlacements(Report report, FastReport.Report fastReport)
        {
            // One query loads the details of all placements before each is turned into a report
            // object.
            manager.LoadConcretePlacementDetails(placements);
            RegisterList(report, fastReport, placements, x => DummyHelper.GetDummy(x, report.CultureInfo));
        }
    }
}
