/*
 * Base for controllers bound to one project: the ID given to either constructor filters the
 * project queries here. HasRight combines general roles, project-based roles unlocked by
 * cross-lookup rights, and roles on the user's visible projects. WBS items are read as root items
 * with their children and flattened depth first. Location strings are gathered from four tables
 * into one sorted list without duplicates. Queries use the base class's context, Executor and file
 * download.
 */
using CMS.Controllers.Configuration;
using CMS.Model;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;

namespace CMS.Controllers
{ 
    public abstract class ProjectController : GeneralController
    {
        protected int projectID;
        protected ProjectController(ConnectionManager connectionManager, int projectID, string userName) : base(connectionManager, userName)
        {
            this.projectID = projectID;
        }

        protected ProjectController(int projectID, string userName) : base(userName)
        {
            this.projectID = projectID;
        }

        public int ProjectID => projectID;

        /// <summary>
        /// Checks run in this order. First, a general role that is not project based grants the
        /// right. Next, if the base rule grants a cross-lookup right, any project-based general
        /// role grants it. Last, this project must be among the user's visible projects, and either
        /// one of its roles or any general role must grant the right. For example, a right held
        /// only through a role on project 7 gives true in a controller for project 7 and false for
        /// project 8.
        /// </summary>
        public override bool HasRight(Rights right)
        {
            if (User == null)
            {
                return false;
            }
            
            var itemName = right.ToString();
            if (User.GeneralRoles.Any(x => x.IsProjectBased == false && x.Rights.Any(z => z.Name == itemName)))
            {
                return true;
            }

            // The base implementation is called on purpose, so the cross-lookup rights are judged
            // by the base rule and not by this override.
            if (base.HasRight(Rights.doCrossLookupRights) || base.HasRight(Rights.doEditCrossLookupRights))
            {
                if (User.GeneralRoles.Any(x => x.IsProjectBased && x.Rights.Any(z => z.Name == itemName)))
                {
                    return true;
                }
            }

            return User.VisibleProjects.Any(x => x.ProjectID == projectID && (x.Roles.Any(y => y.Rights.Any(z => z.Name == itemName)) || User.GeneralRoles.Any(y => y.Rights.Any(z => z.Name == itemName))));
        }

        public List<WBSItem> GetWBSItems()
        {
            // Only the project's root items (no parent) are queried, each with its direct children
            // included and ordered by name.
            var query = context.WBSItems.Include(x => x.Children).Where(x => x.ProjectID == projectID && x.Parent == null).OrderBy(x => x.Name);
            return query.GetList();
        }

        public List<WBSItem> GetAllWBSItems()
        {
            var result = new List<WBSItem>();
            // Flattening is pre-order: each item is followed by its children sorted by name before
            // its next sibling. Roots A and B, with A's children A2 and A1, give A, A1, A2, B.
            addSubWBSItems(result, GetWBSItems());
            return result;
        }

        public WBSItem? GetWBSItem(int id)
        {
            // The whole tree is flattened first, so an item at any depth is found; the result is
            // null when no item has the ID.
            var allWBSItems = GetAllWBSItems();
            return allWBSItems.FirstOrDefault(x => x.ID == id);
        }

        private void addSubWBSItems(List<WBSItem> result, IEnumerable<WBSItem>? subItems)
        {
            if (subItems != null)
            {
                foreach (var wbsItem in subItems.OrderBy(x => x.Name))
                {
                    result.Add(wbsItem);
                    addSubWBSItems(result, wbsItem.Children);
                }
            }
        }

        public List<string> GetLocations()
        {
            // Null locations are skipped, and Contains keeps only the first occurrence of each
            // string across all four sources.
            List<string> itemCodes = [];
            var query2 = context.Deficiencies.Where(i => i.ProjectID == projectID).Select(i => i.Location);
            foreach (string? item in query2.GetList())
            {
                if (item != null && !itemCodes.Contains(item))
                {
                    itemCodes.Add(item);
                }
            }

            // Work items are matched to the project through their daily report, and QC items
            // through their QC list.
            var query3 = context.WorkItems.Where(i => i.DailyReport.ProjectID == projectID).Select(i => i.Location);
            foreach (string? item in query3.GetList())
            {
                if (item != null && !itemCodes.Contains(item))
                {
                    itemCodes.Add(item);
                }
            }

            var query4 = context.Photos.Where(i => i.ProjectID == projectID).Select(i => i.Location);
            foreach (string? item in query4.GetList())
            {
                if (item != null && !itemCodes.Contains(item))
                {
                    itemCodes.Add(item);
                }
            }

            var query5 = context.QCItems.Where(i => i.QCList.ProjectID == projectID).Select(i => i.Location);
            foreach (string? item in query5.GetList())
            {
                if (item != null && !itemCodes.Contains(item))
                {
                    itemCodes.Add(item);
                }
            }

            // Sort uses the default culture-aware string comparison.
            itemCodes.Sort();

            return itemCodes;

        }

        public List<EmailList> GetEmailLists()
        {
            var query = context.EmailLists.Where(i => i.ProjectID == projectID).OrderBy(i => i.Name);
            return query.GetList();
        }

        /// <summary>
        /// The new list is added to the context with this project's ID but is not saved here.
        /// </summary>
        public EmailList AddEmailList()
        {
            EmailList result = new EmailList()
            {
                ProjectID = ProjectID
            };
            context.EmailLists.Add(result);
            return result;
        }

        #region Photos
        public Photo GetPhoto(int id)
        {
            var result = (from Photo x in context.Photos where x.ID == id select x);
            return Executor.GetFirstOrDefault(result);
        }

        public void RefreshPhoto(Photo item)
        {
            this.RefreshItem(item, context.Photos);
        }

        public void SavePhoto(Photo item, string fileName)
        {
            try
            {
                // Any existing file at the target path is deleted first, so a photo without a GUID
                // leaves no file behind. Errors from deleting or downloading go to OnDataError
                // instead of being thrown.
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                if (item.GUID != null)
                {
                    DownloadFile(item.GUID.Value, fileName, item.CRC == null ? (uint?)null : (uint)item.CRC);
                }
            }
            catch (Exception ex)
            {
                OnDataError(ex);
            }
        }
        #endregion

        #region Lookup lists
        public List<ProjectLetter> GetProjectLetters()
        {
            var q = context.ProjectLetters.Where(i => i.ProjectID == projectID);
            return Executor.GetList(q);
        }

        /// <summary>
        /// Returns the same list as GetProjectLetters.
        /// </summary>
        public List<ProjectLetter> GetLetters()
        {
            return GetProjectLetters();
        }

        /// <summary>
        /// The concrete types of the project's (site) register.
        /// </summary>
        public List<Concrete> GetConcretes()
        {
            var query = context.Concretes.Where(i => i.ProjectID == projectID).OrderBy(i => i.Number);
            return Executor.GetList(query);
        }
        #endregion

    }
    
}
