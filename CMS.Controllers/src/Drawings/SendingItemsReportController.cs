/*
 * Hands the reports the sendings of drawings. Single and UserDefinedEmail both register only the
 * current sending, so the report attached to an e-mail sees the same data as the single printout.
 * List registers the list, which falls back to the current sending alone when no list was given.
 * No details are loaded here; the items are used as passed in.
 */
using System.Collections.Generic;
using CMS.Controllers.Reports.DTO;
using CMS.Model;
using Report = CMS.Model.Report;
using SendingItem = CMS.Model.SendingItem;

namespace CMS.Controllers.Drawings
{
    /// <summary>
    /// Feeds sendings of drawings to the reports: the current sending, also as the user-defined
    /// report attached to its e-mail, or the list.
    /// </summary>
    public class SendingItemsReportController : ReportControllerBase
    {
        private readonly DrawingsController manager;
        private readonly SendingItem currentItem;
        private readonly List<SendingItem> items;

        /// <summary>
        /// Used where there is no list: the List report then prints only the current sending.
        /// </summary>
        public SendingItemsReportController(DrawingsController manager, SendingItem currentItem)
            : this(manager, currentItem, null)
        {
        }

        /// <param name="items">null: the list holds the current sending</param>
        public SendingItemsReportController(DrawingsController manager, SendingItem currentItem, List<SendingItem> items)
            : base(null)
        {
            this.manager = manager;
            this.currentItem = currentItem;
            // The fallback list is built once, here; if currentItem is also null, the list holds
            // one null element.
            this.items = items ?? new List<SendingItem> { currentItem };
        }

        /// <summary>for FastReport designer support only</summary>
        public SendingItemsReportController() : base(null)
        {
        }

        public override ReportDataType[] ReportTypes
        {
            get { return new[] { ReportDataType.Single, ReportDataType.List, ReportDataType.UserDefinedEmail }; }
        }

        public override bool ProjectLogoRequired(ReportDataType dataType)
        {
            return true;
        }

        public override void RegisterData(Report report, FastReport.Report fastReport)
        {
            // The e-mail report is deliberately fed like the single report, from currentItem.
            if (report.GetReportDataType() == ReportDataType.Single || report.GetReportDataType() == ReportDataType.UserDefinedEmail)
                RegisterSendingItem(report, fastReport);

            // The list path does not check currentItem; it registers whatever items holds.
            if (report.GetReportDataType() == ReportDataType.List)
                RegisterList(report, fastReport, items, DummyHelper.GetDummy);
        }

        /// <summary>
        /// With nothing selected, the user gets the message and nothing is registered.
        /// </summary>
        private void RegisterSendingItem(Report report, FastReport.Report fastReport)
        {
            if (currentItem == null)
            {
                OnMessage(CMS.ResX.CMS.MessageNoItemSelectedError);
                return;
            }
            RegisterItem(report, fastReport, DummyHelper.GetDummy(currentItem));
        }
    }
}
