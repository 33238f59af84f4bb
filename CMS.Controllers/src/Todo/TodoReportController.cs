using System.Collections.Generic;
using CMS.Controllers.Reports.DTO;
using CMS.Model;
using Report = CMS.Model.Report;
using TodoItem = CMS.Model.TodoItem;

namespace CMS.Controllers.Todo
{
    /// <summary>
    /// Feeds to-do items to the reports: the current one or the list.
    /// </summary>
    public class TodoReportController : ReportControllerBase
    {
        private readonly TodoController manager;
        /// <summary>
        /// May be null; a single-item report then only raises a message and registers nothing.
        /// </summary>
        private readonly TodoItem currentItem;
        private readonly List<TodoItem> items;

        public TodoReportController(TodoController manager, TodoItem currentItem, List<TodoItem> items)
            : base(null)
        {
            this.manager = manager;
            this.currentItem = currentItem;
            this.items = items;
        }

        /// <summary>for FastReport designer support only</summary>
        public TodoReportController() : base(null)
        {
        }

        public override ReportDataType[] ReportTypes
        {
            get { return new[] { ReportDataType.List, ReportDataType.Single }; }
        }

        public override void RegisterData(Report report, FastReport.Report fastReport)
        {
            // The two checks are independent, and a report whose type is neither registers
            // nothing.
            if (report.GetReportDataType() == ReportDataType.Single)
                RegisterTodoItem(report, fastReport);

            if (report.GetReportDataType() == ReportDataType.List)
                RegisterTodoItems(report, fastReport);
        }

        private void RegisterTodoItem(Report report, FastReport.Report fastReport)
        {
            if (currentItem == null)
            {
                OnMessage(CMS.ResX.CMS.MessageNoItemSelectedError);
                return;
            }
            // The single item is wrapped in a one-element list so the same loading method serves
            // both paths. Loading comes before conversion so the dummy is built from the item with
            // its details.
            manager.LoadTodoItemDetails(new List<TodoItem> { currentItem });
            RegisterItem(report, fastReport, DummyHelper.GetDummy(currentItem, report.CultureInfo));
        }

        private void RegisterTodoItems(Report report, FastReport.Report fastReport)
        {
            // The whole list's details are loaded in one call before any item is converted.
            manager.LoadTodoItemDetails(items);
            RegisterList(report, fastReport, items, x => DummyHelper.GetDummy(x, report.CultureInfo));
        }
    }
}
