/*
 * Manages a project's deficiencies and their inspection occasions through the context of
 * ProjectController. Numbers are given per project as one more than the highest stored number.
 * EnteredByClient records whether the current user has the client edit right. Deletes remove
 * causers, history rows, attachments, attendees and distribution entries before their parent.
 * Deleting an occasion first clears it from the deficiencies that refer to it. Load methods only
 * fill navigations of entities the caller already tracks.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using CMS.Model;

namespace CMS.Controllers.Deficiencies
{
    /// <summary>
    /// The deficiencies of a project with their causers, statuses, history and attachments, and
    /// the occasions (inspections) they are found at. Nothing here saves: the caller does.
    /// </summary>
    public class DeficienciesController : ProjectController, IAttachmentManager<Deficiency, DeficiencyAttachment>
    {
        #region Public functions
        public DeficienciesController(CMS.Controllers.Configuration.ConnectionManager connectionManager, int projectID, string userName) : base(connectionManager, projectID, userName)
        {
        }

        public DeficienciesController(int projectID, string userName) : base(projectID, userName)
        {
        }

        public bool CanEdit()
        {
            return HasRight(Rights.EditDeficiencies);
        }

        /// <summary>
        /// True when the user has the client edit right. New deficiencies and occasions record it
        /// in EnteredByClient.
        /// </summary>
        public bool CanEditAsClient()
        {
            return HasRight(Rights.EditDeficienciesAsClient);
        }

        public bool CanPrint()
        {
            return HasRight(Rights.PrintDeficiencies);
        }

        public List<Report> GetReports()
        {
            return GetReports(ModuleType.Deficiencies);
        }
        #endregion

        #region Deficiencies
        public List<Deficiency> GetDeficiencies()
        {
            // Ordered by number so the list follows the per-project numbering.
            var query = (from Deficiency x in context.Deficiencies where x.ProjectID == projectID orderby x.Number select x);
            return Executor.GetList(query);
        }

        public Deficiency GetDeficiency(int id)
        {
            var query = (from Deficiency x in context.Deficiencies where x.ID == id select x);
            return Executor.GetFirstOrDefault(query);
        }

        public void LoadDeficiencyDetails(List<Deficiency> items)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }
            var ids = items.ConvertAll(x => x.ID);
            // The result is not returned: loading attaches the navigations to the tracked
            // deficiencies.
            var query = (from Deficiency x in context.Deficiencies.Include(i => i.Causers.Select(c => c.Company)).Include(i => i.Causers.Select(c => c.Status)).Include(i => i.History).Include(i => i.Attachments).Include(i => i.Status).Include(i => i.WBSItem) where ids.Contains(x.ID) select x);
            // Loads causers with their company and status, history, attachments, status and WBS
            // item for all listed deficiencies in one query.
            Executor.GetList(query);
        }

        public void RefreshDeficiency(Deficiency item)
        {
            RefreshItem(item, context.Deficiencies);
        }

        /// <summary>
        /// A new deficiency of the project with the next number, entered now.
        /// </summary>
        public Deficiency AddDeficiency()
        {
            // Max over the nullable numbers gives null when the project has none, so the first
            // deficiency gets 1. With stored numbers 1, 2 and 5 the next is 6; gaps are not
            // filled.
            var numbers = Executor.GetList(from Deficiency x in context.Deficiencies where x.ProjectID == projectID select x.Number);
            var item = new Deficiency()
            {
                ProjectID = projectID,
                Number = (numbers.Max() ?? 0) + 1,
                DateEntered = DateTime.Now,
                EnteredByClient = CanEditAsClient()
            };
            context.Deficiencies.Add(item);
            return item;
        }

        /// <summary>
        /// The copy is a new deficiency with the next number, the source's data and its causing
        /// companies; its status and the causers' statuses start empty.
        /// </summary>
        public Deficiency CopyDeficiency(Deficiency source)
        {
            // Numbered like AddDeficiency, from the numbers stored for the project.
            var numbers = Executor.GetList(from Deficiency x in context.Deficiencies where x.ProjectID == projectID select x.Number);
            var item = new Deficiency()
            {
                ProjectID = projectID,
                Number = (numbers.Max() ?? 0) + 1,
                Description = source.Description,
                Location = source.Location,
                WBSItem = source.WBSItem,
                DeficiencyType = source.DeficiencyType,
                Occasion = source.Occasion,
                Deadline = source.Deadline,
                IsSafetyIssue = source.IsSafetyIssue,
                DateEntered = DateTime.Now,
                EnteredByClient = CanEditAsClient()
            };
            // Only the company is taken for each causer, so the copy's causers start without a
            // status, as does the copy.
            foreach (var causer in source.Causers)
            {
                item.Causers.Add(new DeficiencyCauser() { Company = causer.Company });
            }
            context.Deficiencies.Add(item);
            return item;
        }

        /// <summary>
        /// Deletes the deficiency with its causers, history and attachments; the stored files are
        /// deleted on save.
        /// </summary>
        public void DeleteDeficiency(Deficiency item)
        {
            // ToList snapshots each collection so deleting its rows does not change what is being
            // walked; the deficiency row goes last.
            item.Causers.ToList().ForEach(x => DeleteItem(x, context.Set<DeficiencyCauser>()));
            item.History.ToList().ForEach(x => DeleteItem(x, context.DeficiencyHistoryItems));
            item.Attachments.ToList().ForEach(x => DeleteAttachment(x));
            DeleteItem(item, context.Deficiencies);
        }

        public DeficiencyCauser AddCauser(Deficiency deficiency, Company company)
        {
            var item = new DeficiencyCauser()
            {
                Company = company
            };
            deficiency.Causers.Add(item);
            return item;
        }

        public void DeleteCauser(DeficiencyCauser item)
        {
            DeleteItem(item, context.Set<DeficiencyCauser>());
        }

        public void AddDeficiencyHistoryItem(Deficiency deficiency, string text, DateTime? deadline, string comment)
        {
            // The entry is stamped with the current time and the user of this controller.
            deficiency.History.Add(new DeficiencyHistoryItem() { Date = DateTime.Now, InitiatedBy = UserName, Text = text, Deadline = deadline, Comment = comment });
        }
        #endregion

        #region Occasions
        public List<DeficiencyOccasion> GetOccasions()
        {
            var query = (from DeficiencyOccasion x in context.DeficiencyOccasions where x.ProjectID == projectID orderby x.Name select x);
            return Executor.GetList(query);
        }

        public DeficiencyOccasion AddOccasion()
        {
            var item = new DeficiencyOccasion()
            {
                ProjectID = projectID,
                EnteredByClient = CanEditAsClient()
            };
            context.DeficiencyOccasions.Add(item);
            return item;
        }

        /// <summary>
        /// Deletes the occasion with its attendees and distribution; its deficiencies lose it.
        /// </summary>
        public void DeleteOccasion(DeficiencyOccasion item)
        {
            // Deficiencies referring to the occasion are loaded with that reference and have it
            // set to null, so none keeps pointing to the deleted occasion.
            Executor.GetList(context.Deficiencies.Include(x => x.Occasion).Where(x => x.Occasion.ID == item.ID)).ForEach(x => x.Occasion = null);
            // Attendees and distribution entries are deleted before the occasion row that holds
            // them.
            item.Attendees.ToList().ForEach(x => DeleteOccasionAttendee(x));
            item.DistributionItems.ToList().ForEach(x => DeleteOccasionDistributionItem(x));
            DeleteItem(item, context.DeficiencyOccasions);
        }

        public DeficiencyOccasionAttendee AddOccasionAttendee(DeficiencyOccasion occasion, Employee employee)
        {
            var item = new DeficiencyOccasionAttendee()
            {
                Employee = employee
            };
            occasion.Attendees.Add(item);
            return item;
        }

        public void DeleteOccasionAttendee(DeficiencyOccasionAttendee item)
        {
            DeleteItem(item, context.Set<DeficiencyOccasionAttendee>());
        }

        public DeficiencyOccasionDistributionItem AddOccasionDistributionItem(DeficiencyOccasion occasion, Employee employee)
        {
            var item = new DeficiencyOccasionDistributionItem()
            {
                Employee = employee
            };
            occasion.DistributionItems.Add(item);
            return item;
        }

        public void DeleteOccasionDistributionItem(DeficiencyOccasionDistributionItem item)
        {
            DeleteItem(item, context.Set<DeficiencyOccasionDistributionItem>());
        }
        #endregion

        #region IAttachmentManager
        public List<DeficiencyAttachment> GetAttachments(Deficiency item)
        {
            // Read from the deficiency's loaded collection in memory, so it shows only what
            // LoadDeficiencyDetails or earlier loading brought in.
            return item.Attachments.ToList();
        }

        public DeficiencyAttachment AddAttachment(Deficiency item, string fileName)
        {
            return AddFileAttachment(item.Attachments, fileName);
        }

        public void DeleteAttachment(DeficiencyAttachment item)
        {
            DeleteFileAttachment(item, context.Set<DeficiencyAttachment>());
        }
        #endregion
    }
}
