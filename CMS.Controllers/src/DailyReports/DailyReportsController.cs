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
    /// done, the machines used, the materials delivered, the disturbances, instructions and
    /// meetings, its photos and attachments; and the project's machines.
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

        /// <summary>
        /// The report with the ID, null when there is none.
        /// </summary>
        public DailyReport GetDailyReport(int id)
        {
            return Executor.GetFirstOrDefault(context.DailyReports.Where(x => x.ID == id));
        }

        /// <summary>
        /// A new report of the project for the day; the reports are numbered again by day, so the
        /// later ones move up by one (saved with the report).
        /// </summary>
        public DailyReport AddDailyReport(DateTime day)
        {
            var item = new DailyReport { ProjectID = projectID, Day = day.Date };
            context.DailyReports.Add(item);
            NumberDailyReports();
            return item;
        }

        /// <summary>
        /// Numbers the project's reports from 1 in the order of their days, the added ones with
        /// them and the deleted ones left out.
        /// </summary>
        private void NumberDailyReports()
        {
            Executor.GetList(context.DailyReports.Where(x => x.ProjectID == projectID));
            var number = 1;
            foreach (var report in context.DailyReports.Local.Where(x => x.ProjectID == projectID).OrderBy(x => x.Day).ToList())
            {
                report.Number = number++;
            }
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
            var query = (from DailyReport x in context.DailyReports.Include(i => i.Workers).Include(i => i.WorkItems).Include(i => i.MachineOperations).Include(i => i.MaterialDeliveries).Include(i => i.Distortions).Include(i => i.Instructions).Include(i => i.Meetings).Include(i => i.Photos).Include(i => i.Attachments) where ids.Contains(x.ID) select x);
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
        /// Reads the report again with its workers, work items, machine operations, material
        /// deliveries, disturbances, instructions and meetings, as the report's dialog saved them
        /// through its own controller.
        /// </summary>
        public void RefreshDailyReport(DailyReport item)
        {
            this.RefreshItem(item, context.DailyReports);
            context.ReloadCollection(item, x => x.Workers);
            context.ReloadCollection(item, x => x.WorkItems);
            context.ReloadCollection(item, x => x.MachineOperations);
            context.ReloadCollection(item, x => x.MaterialDeliveries);
            context.ReloadCollection(item, x => x.Distortions);
            context.ReloadCollection(item, x => x.Instructions);
            context.ReloadCollection(item, x => x.Meetings);
        }

        /// <summary>
        /// Deletes the report with its workers, work items, machine operations, material deliveries,
        /// disturbances, instructions, meetings and attachments; its photos stay with the project.
        /// The other reports are numbered again.
        /// </summary>
        public void DeleteDailyReport(DailyReport item)
        {
            item.Workers.ToList().ForEach(x => this.DeleteItem(x, context.Workers));
            item.WorkItems.ToList().ForEach(x => this.DeleteItem(x, context.WorkItems));
            item.MachineOperations.ToList().ForEach(x => this.DeleteItem(x, context.MachineOperations));
            item.MaterialDeliveries.ToList().ForEach(x => this.DeleteItem(x, context.MaterialDeliveries));
            item.Distortions.ToList().ForEach(DeleteDistortion);
            item.Instructions.ToList().ForEach(DeleteInstruction);
            item.Meetings.ToList().ForEach(DeleteMeeting);
            item.Attachments.ToList().ForEach(DeleteAttachment);
            item.Photos.Clear();
            this.DeleteItem(item, context.DailyReports);
            NumberDailyReports();
        }
        #endregion

        #region Rows of a report
        public Worker AddWorker(DailyReport report)
        {
            var item = new Worker();
            report.Workers.Add(item);
            return item;
        }

        public void DeleteWorker(Worker item)
        {
            DeleteItem(item, context.Workers);
        }

        public WorkItem AddWorkItem(DailyReport report)
        {
            var item = new WorkItem();
            report.WorkItems.Add(item);
            return item;
        }

        public void DeleteWorkItem(WorkItem item)
        {
            DeleteItem(item, context.WorkItems);
        }

        public MachineOperation AddMachineOperation(DailyReport report)
        {
            var item = new MachineOperation();
            report.MachineOperations.Add(item);
            return item;
        }

        public void DeleteMachineOperation(MachineOperation item)
        {
            DeleteItem(item, context.MachineOperations);
        }

        public MaterialDelivery AddMaterialDelivery(DailyReport report)
        {
            var item = new MaterialDelivery();
            report.MaterialDeliveries.Add(item);
            return item;
        }

        public void DeleteMaterialDelivery(MaterialDelivery item)
        {
            DeleteItem(item, context.MaterialDeliveries);
        }

        public Distortion AddDistortion(DailyReport report)
        {
            var item = new Distortion();
            report.Distortions.Add(item);
            return item;
        }

        public void DeleteDistortion(Distortion item)
        {
            DeleteItem(item, context.Distortions);
        }

        public Instruction AddInstruction(DailyReport report)
        {
            var item = new Instruction();
            report.Instructions.Add(item);
            return item;
        }

        public void DeleteInstruction(Instruction item)
        {
            DeleteItem(item, context.Instructions);
        }

        public DailyReportMeeting AddMeeting(DailyReport report)
        {
            var item = new DailyReportMeeting();
            report.Meetings.Add(item);
            return item;
        }

        public void DeleteMeeting(DailyReportMeeting item)
        {
            DeleteItem(item, context.DailyReportMeetings);
        }
        #endregion

        #region Machines
        /// <summary>
        /// The machines of the project, by name.
        /// </summary>
        public List<Machine> GetMachines()
        {
            return Executor.GetList(context.Projects.Where(x => x.ID == projectID).SelectMany(x => x.Machines).OrderBy(x => x.Name));
        }

        public Machine AddMachine(string name)
        {
            var item = new Machine { Name = name };
            Executor.GetFirstOrDefault(context.Projects.Where(x => x.ID == projectID)).Machines.Add(item);
            return item;
        }

        /// <summary>
        /// Operations of daily reports with the machine keep no machine.
        /// </summary>
        public void DeleteMachine(Machine item)
        {
            Executor.GetList(context.MachineOperations.Where(x => x.Machine.ID == item.ID)).ForEach(x => x.Machine = null);
            DeleteItem(item, context.Machines);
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
