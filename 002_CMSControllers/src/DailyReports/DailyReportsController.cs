using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using CMS.Controllers.Configuration;
using CMS.Model;

namespace CMS.Controllers.DailyReports
{
    /// <summary>
    /// The daily reports of a project: one report a day with the workers of each company, the work
    /// done, the machines used, the materials delivered, its photos and attachments.
    /// </summary>
    public class DailyReportsController : ProjectController, IAttachmentManager<DailyReport, DailyReportAttachment>
    {
        public DailyReportsController(ConnectionManager connectionManager, int projectID, string userName) : base(connectionManager, projectID, userName)
        {
        }

        public DailyReportsController(int projectID, string userName) : base(projectID, userName)
        {
        }

        #region Rights
        public bool CanEdit()
        {
            return HasRight(Rights.DailyReportsEdit);
        }

        public bool CanEditAsClient()
        {
            return HasRight(Rights.DailyReportsEditAsClient);
        }

        public bool CanPrint()
        {
            return HasRight(Rights.DailyReportsPrint);
        }
        #endregion

        #region Daily reports
        /// <summary>
        /// The reports of the project by day; those the filter passes when one is given.
        /// </summary>
        public List<DailyReport> GetDailyReports(Func<DailyReport, bool> filter)
        {
            var query = (from DailyReport x in context.DailyReports where x.ProjectID == projectID orderby x.Day select x);
            var result = Executor.GetList(query);
            return filter == null ? result : result.Where(filter).ToList();
        }

        /// <summary>
        /// The project's report of the calendar day, null when there is none.
        /// </summary>
        public DailyReport GetDailyReport(DateTime day)
        {
            var query = (from DailyReport x in context.DailyReports where x.ProjectID == projectID && DbFunctions.TruncateTime(x.Day) == DbFunctions.TruncateTime(day) select x);
            return Executor.GetFirstOrDefault(query);
        }

        public void LoadDailyReportDetails(List<DailyReport> items)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }
            var ids = items.ConvertAll(x => x.ID);
            // The result is not returned; the query attaches the collections to the tracked
            // reports the caller holds.
            var query = (from DailyReport x in context.DailyReports.Include(i => i.Workers).Include(i => i.WorkItems).Include(i => i.MachineOperations).Include(i => i.MaterialDeliveries).Include(i => i.Photos).Include(i => i.Attachments) where ids.Contains(x.ID) select x);
            var result = Executor.GetList(query);
        }

        public List<WorkItem> GetWorkItems(DailyReport report)
        {
            var query = (from WorkItem x in context.WorkItems where x.DailyReport.ID == report.ID orderby x.ID select x);
            return Executor.GetList(query);
        }

        public List<Worker> GetWorkers(DailyReport report)
        {
            return Executor.GetList(context.DailyReports.Where(x => x.ID == report.ID).SelectMany(x => x.Workers).OrderBy(x => x.Company.Name));
        }

        /// <summary>
        /// Reads the report again with its workers, work items, machine operations and material
        /// deliveries, as the report's dialog saved them through its own controller.
        /// </summary>
        public void RefreshDailyReport(DailyReport item)
        {
            this.RefreshItem(item, context.DailyReports);
            context.ReloadCollection(item, x => x.Workers);
            context.ReloadCollection(item, x => x.WorkItems);
            context.ReloadCollection(item, x => x.MachineOperations);
            context.ReloadCollection(item, x => x.MaterialDeliveries);
        }

        /// <summary>
        /// Deletes the report with its workers, work items, machine operations, material deliveries
        /// and attachments; its photos stay with the project.
        /// </summary>
        public void DeleteDailyReport(DailyReport item)
        {
            item.Workers.ToList().ForEach(x => this.DeleteItem(x, context.Workers));
            item.WorkItems.ToList().ForEach(x => this.DeleteItem(x, context.WorkItems));
            item.MachineOperations.ToList().ForEach(x => this.DeleteItem(x, context.MachineOperations));
            item.MaterialDeliveries.ToList().ForEach(x => this.DeleteItem(x, context.MaterialDeliveries));
            item.Attachments.ToList().ForEach(DeleteAttachment);
            item.Photos.Clear();
            this.DeleteItem(item, context.DailyReports);
        }
        #endregion

        #region Attachments
        public List<DailyReportAttachment> GetAttachments(DailyReport item)
        {
            return Executor.GetList(context.DailyReports.Where(x => x.ID == item.ID).SelectMany(x => x.Attachments));
        }

        public DailyReportAttachment AddAttachment(DailyReport item, string fileName)
        {
            return AddFileAttachment(item.Attachments, fileName);
        }

        public void DeleteAttachment(DailyReportAttachment item)
        {
            DeleteFileAttachment(item, context.DailyReportAttachments);
        }
        #endregion
    }
}
