/*
 * Gives the report engine check list data. A single report copies the current list together with
 * the items handed to the constructor, and a list report copies only those items. Both load the
 * item details first and convert in the report's culture. No user control filters go to the base,
 * and the project logo is asked for on both report types.
 */
using System.Collections.Generic;
using CMS.Controllers.Reports.DTO;
using CMS.Model;
using QCItem = CMS.Model.QCItem;
using QCList = CMS.Model.QCList;
using Report = CMS.Model.Report;

namespace CMS.Controllers.QC
{
    /// <summary>
    /// Feeds check lists to the reports: the current list with the items shown, or those items.
    /// </summary>
    public class QCReportController : ReportControllerBase
    {
        private readonly QCController manager;
        private readonly QCList list;
        private readonly List<QCItem> items;

        public QCReportController(QCController manager, QCList list, List<QCItem> items)
            : base(null)
        {
            this.manager = manager;
            this.list = list;
            this.items = items;
        }

        /// <summary>for FastReport designer support only</summary>
        public QCReportController() : base(null)
        {
        }

        public override ReportDataType[] ReportTypes
        {
            get { return new[] { ReportDataType.Single, ReportDataType.List }; }
        }

        public override bool ProjectLogoRequired(ReportDataType dataType)
        {
            return true;
        }

        public override void RegisterData(Report report, FastReport.Report fastReport)
        {
            // Both checks run on every call, and any other data type registers nothing.
            if (report.GetReportDataType() == ReportDataType.Single)
                RegisterQCList(report, fastReport);

            if (report.GetReportDataType() == ReportDataType.List)
                RegisterQCItems(report, fastReport);
        }

        private void RegisterQCList(Report report, FastReport.Report fastReport)
        {
            // Without a list nothing is registered; the user only gets the no-selection message.
            if (list == null)
            {
                OnMessage(CMS.ResX.CMS.MessageNoItemSelectedError);
                return;
            }
            // The list's own items are never read: the copy holds exactly the items given, in
            // their order.
            manager.LoadQCItemDetails(items);
            RegisterItem(report, fastReport, DummyHelper.GetDummy(list, items, report.CultureInfo));
        }

        private void RegisterQCItems(Report report, FastReport.Report fastReport)
        {
            manager.LoadQCItemDetails(items);
            RegisterList(report, fastReport, items, x => DummyHelper.GetDummy(x, report.CultureInfo));
        }
    }
}
