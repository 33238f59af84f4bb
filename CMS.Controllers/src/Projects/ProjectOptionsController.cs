/*
 * Manages one project's option data through the entity context inherited from ProjectController:
 * the WBS item tree, project letters, the project's report template and its images, and copying
 * option groups from another project. The add, delete and copy methods only stage changes in the
 * context and none of them saves. The report template is looked up once, cached in the template
 * field, and every image getter, setter and clear method goes through GetReportTemplate, so they
 * all read and change that one cached entity. CopyOptionsFromProject clones the chosen groups from
 * a source project and uses CopyWBSItems to walk the WBS tree recursively.
 */
using CMS.Controllers.Admin;
using CMS.Controllers.General;
using CMS.Controllers.Projects;
using CMS.Model;
using CMS.ResX;
using CMS.WPF.Drawing;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace CMS.Controllers.Projects
{
    public class ProjectOptionsController : ProjectController
    {
        /// <summary>
        /// Cached report template, null until GetReportTemplate first runs; after that it is not
        /// looked up again for the life of this controller.
        /// </summary>
        private ReportTemplate template;

        public ProjectOptionsController(Configuration.ConnectionManager connectionManager, int projectID, string userName) : base(connectionManager, projectID, userName)
        {
        }

        public ProjectOptionsController(int projectID, string userName) : base(projectID, userName)
        {
        }

        public bool CanEdit()
        {
            return HasRight(Rights.ProjectOptions);
        }

        public WBSItem GetWBSItem(int id)
        {
            // Include eagerly loads the item's direct children in the same query, so callers can
            // walk one level down without another round trip.
            var q = context.WBSItems.Include(x => x.Children).Where(x => x.ID == id);
            return Executor.GetFirstOrDefault(q);
        }

        public WBSItem AddWBSItem(string name)
        {
            // A top-level item with no parent, so it is added to the context set directly.
            var item = new WBSItem { ProjectID = projectID, Name = name };
            context.WBSItems.Add(item);
            return item;
        }

        public WBSItem AddWBSItem(WBSItem parent, string name)
        {
            // The child is not added to context.WBSItems; it reaches the context only through the
            // parent's Children collection.
            var item = new WBSItem { ProjectID = projectID, Name = name };
            parent.Children.Add(item);
            return item;
        }

        public void DeleteWBSItem(WBSItem item, WBSItem replacement)
        {
            // With a replacement, every linked record of the item and of all its descendants is
            // moved to the replacement before the subtree is removed; without one, the subtree is
            // removed with its links left as they are.
            if (replacement != null)
            {
                // The replacement must not be the item or any of its descendants, because that
                // whole subtree is about to be deleted; in that case the error is reported through
                // OnDataError and nothing is deleted or moved.
                if (IsInTree(item, replacement))
                {
                    OnDataError(new ApplicationException("Item " + item + " and replacement cannot be equal"));
                    return;
                }

                // Children are snapshotted with ToList because the recursive calls delete them and
                // would otherwise change the collection while it is being enumerated.
                item.Children.ToList().ForEach(x => DeleteWBSItem(x, replacement));
                // Setting WBSItem on the first element moves it into the replacement's collection
                // through relationship fixup, so the loop relies on item.Deficiencies shrinking by
                // one each pass; the four loops below work the same way.
                while(item.Deficiencies.Any())
                {
                    item.Deficiencies.First().WBSItem = replacement;
                }

                while (item.Drawings.Any())
                {
                    item.Drawings.First().WBSItem = replacement;
                }

                while (item.Photos.Any())
                {
                    item.Photos.First().WBSItem = replacement;
                }

                while (item.QCItems.Any())
                {
                    item.QCItems.First().WBSItem = replacement;
                }

                while (item.WorkItems.Any())
                {
                    item.WorkItems.First().WBSItem = replacement;
                }
            }

            DeleteTree(item);
        }

        private bool IsInTree(WBSItem item, WBSItem node)
        {
            // True when node is item itself or appears anywhere below it, because the check
            // recurses through every child level.
            return item == node || item.Children.Any(x => IsInTree(x, node));
        }

        private void DeleteTree(WBSItem item)
        {
            // Deletion is post-order: for a tree A with child B and grandchild C, C is deleted
            // first, then B, then A.
            item.Children.ToList().ForEach(x => DeleteTree(x));
            DeleteItem(item, context.WBSItems);
        }

        public ProjectLetter AddProjectLetter()
        {
            // The new letter belongs to the current project and is returned empty for the caller,
            // or CopyStandardLetters, to fill in.
            var item = new ProjectLetter() { ProjectID = projectID };
            context.ProjectLetters.Add(item);
            return item;
        }

        public void DeleteProjectLetter(ProjectLetter item)
        {
            DeleteItem(item, context.ProjectLetters);
        }

        public List<ProjectLetter> CopyStandardLetters()
        {
            var items = new List<ProjectLetter>();
            // Every standard template becomes a new project letter, so an empty template table
            // yields an empty list, and calling this twice adds a second set of copies.
            var standards = context.LetterTemplates.ToList();
            foreach (var item in standards)
            {
                var projectItem = AddProjectLetter();
                projectItem.LetterEnd = item.LetterEnd;
                projectItem.LetterStart = item.LetterStart;
                projectItem.Name = item.Name;
                projectItem.Subject = item.Subject;
                items.Add(projectItem);
            }

            return items;
        }

        public ReportTemplate GetReportTemplate()
        {
            if (template == null)
            {
                // Only the first template stored for the project is used, even if the project has
                // several.
                var q = context.ReportTemplates.Where(x => x.ProjectID == projectID);
                template = Executor.GetFirstOrDefault(q);
                // With no stored template, a new one is built from the application-wide template's
                // address image, header and footer, plus the standard logo.
                if (template == null)
                {
                    // Get default data from all
                    using (var ac = new AdminController(UserName))
                    {
                        var all = ac.GetApplicationTemplate();
                        template = new ReportTemplate();
                        context.ReportTemplates.Add(template);
                        template.AddressImage = all.AddressImage;
                        template.LetterHeader = all.LetterHeader;
                        template.LetterFooter = all.LetterFooter;
                        using (var sc = new ApplicationSettingsController())
                        {
                            template.ReportLogo = sc.GetStandardLogo();
                            // Setting Project links the new template to the current project so
                            // that the lookup above finds it next time.
                            template.Project = GetProject(projectID);
                            context.ReportTemplates.Add(template);
                        }
                    }
                }
                else
                {
                    // An existing template gets its Project reference loaded if it is not loaded
                    // already, so callers see the same shape as a newly built template.
                    context.Entry(template).LoadReferenceIfNotLoaded(x => x.Project);
                }
            }

            return template;
        }

        public BitmapSource GetAddressImage()
        {
            // Converts the stored image data to a BitmapSource; the header, footer and logo
            // getters below work the same way on their own fields.
            return Images.LoadImage(GetReportTemplate().AddressImage);
        }

        public void SetAddressImage(string fileName)
        {
            template = GetReportTemplate();
            // Replaces the stored image with the data LoadFile returns for fileName; the change
            // lives only in the tracked entity until the context is saved.
            template.AddressImage = LoadFile(fileName);
        }

        public void ClearAddressImage()
        {
            template = GetReportTemplate();
            // Null removes the image from the template rather than replacing it with an empty
            // image.
            template.AddressImage = null;
        }

        public BitmapSource GetLetterHeader()
        {
            return Images.LoadImage(GetReportTemplate().LetterHeader);
        }

        public void SetLetterHeader(string fileName)
        {
            template = GetReportTemplate();
            template.LetterHeader = LoadFile(fileName);
        }

        public void ClearLetterHeader()
        {
            template = GetReportTemplate();
            template.LetterHeader = null;
        }

        public BitmapSource GetLetterFooter()
        {
            return Images.LoadImage(GetReportTemplate().LetterFooter);
        }

        public void SetLetterFooter(string fileName)
        {
            template = GetReportTemplate();
            template.LetterFooter = LoadFile(fileName);
        }

        public void ClearLetterFooter()
        {
            template = GetReportTemplate();
            template.LetterFooter = null;
        }

        public BitmapSource GetLogo()
        {
            return Images.LoadImage(GetReportTemplate().ReportLogo);
        }

        public void SetLogo(string fileName)
        {
            template = GetReportTemplate();
            template.ReportLogo = LoadFile(fileName);
        }

        public void ClearLogo()
        {
            template = GetReportTemplate();
            template.ReportLogo = null;
        }

        public void CopyOptionsFromProject(int id, bool copyProjectData, bool copyMachines, bool copyDesignManagementItems)
        {
            var target = GetProject(ProjectID);
            var source = GetProject(id);
            // Both the current project and the source must exist before anything is copied.
            if(target == null || source == null)
            {
                throw new ApplicationException("Project or other is null");
            }

            if (copyProjectData)
            {
                // Letters, Report template, WBS
                context.Entry(source).LoadCollectionIfNotLoaded(x => x.Letters);
                // Each collection is loaded only if it is not already loaded, so repeated copies
                // do not reload it.
                context.Entry(source).LoadCollectionIfNotLoaded(x => x.ReportTemplates);
                context.Entry(source).LoadCollectionIfNotLoaded(x => x.WBSItems);
                context.Entry(source).LoadCollectionIfNotLoaded(x => x.EmailLists);
                target.WBSName = source.WBSName;
                target.LocationName = source.LocationName;
                // Only root items are passed in; their descendants are copied by the recursion in
                // CopyWBSItems, so each item is cloned exactly once.
                CopyWBSItems(target, source.WBSItems.Where(x => x.Parent == null), target.WBSItems);
                foreach (var item in source.Letters)
                {
                    // Each clone is both added to the context and attached to the target's
                    // collection, so the new rows belong to the target project, not the source.
                    var letter = item.Clone();
                    context.ProjectLetters.Add(letter);
                    target.Letters.Add(letter);
                }
                foreach (var item in source.ReportTemplates)
                {
                    // The target keeps any template it already has, so after this copy it can hold
                    // several, and GetReportTemplate uses whichever one its query returns first.
                    var report = item.Clone();
                    context.ReportTemplates.Add(report);
                    target.ReportTemplates.Add(report);
                }
                foreach (var item in source.EmailLists)
                {
                    var list = item.Clone();
                    context.EmailLists.Add(list);
                    target.EmailLists.Add(list);
                }
            }

            // Machines
            if (copyMachines)
            {
                // Machines are cloned the same way as the project data above: added to the context
                // and to the target's collection.
                context.Entry(source).LoadCollectionIfNotLoaded(x => x.Machines);
                foreach (var item in source.Machines)
                {
                    var location = item.Clone();
                    context.Machines.Add(location);
                    target.Machines.Add(location);
                }
            }

            if (copyDesignManagementItems)
            {
                // Drawing kind, design phase, state and type
                context.Entry(source).LoadCollectionIfNotLoaded(x => x.DrawingCustomAttributes);
                // Each group's display name is copied along with its items.
                target.DrawingCustomAttributesName = source.DrawingCustomAttributesName;
                foreach (var item in source.DrawingCustomAttributes)
                {
                    var drawingKind = item.Clone();
                    context.DrawingCustomAttributes.Add(drawingKind);
                    target.DrawingCustomAttributes.Add(drawingKind);
                }
                target.DesignPhasesName = source.DesignPhasesName;
                foreach (var item in source.DesignPhases)
                {
                    var designPhase = item.Clone();
                    context.DesignPhases.Add(designPhase);
                    target.DesignPhases.Add(designPhase);
                }
                target.DesignStatesName = source.DesignStatesName;
                foreach (var item in source.DesignStates)
                {
                    var designState = item.Clone();
                    context.DesignStates.Add(designState);
                    target.DesignStates.Add(designState);
                }
                target.DrawingKindsName = source.DrawingKindsName;
                foreach (var item in source.DrawingKinds)
                {
                    var drawingKind = item.Clone();
                    context.DrawingKinds.Add(drawingKind);
                    target.DrawingKinds.Add(drawingKind);
                }
                target.DrawingTypesName = source.DrawingTypesName;
                foreach (var item in source.DrawingTypes)
                {
                    var drawingType = item.Clone();
                    context.DrawingTypes.Add(drawingType);
                    target.DrawingTypes.Add(drawingType);
                }
            }
        }

        public void CopyWBSItems(Project targetProject, IEnumerable<WBSItem> source, System.Collections.ObjectModel.ObservableCollection<WBSItem> target)
        {
            foreach (var item in source)
            {
                var wbsItem = item.Clone();
                wbsItem.Project = targetProject;
                context.WBSItems.Add(wbsItem);
                target.Add(wbsItem);
                // Copy the child items
                this.CopyWBSItems(targetProject, item.Children, wbsItem.Children);
            }
        }
    }
}
