/*
 * Entity Framework operations on the shared context for projects and everything hanging off them.
 * Most methods only change the context and leave saving to the caller; RequestAcknowledgment saves
 * itself. Monthly performance works in steps: a month is created with one entry per project. Each
 * entry copies the project's data at that moment and works out its amounts from the percent
 * complete and the latest earlier entry of the same project. Managers of unverified entries in the
 * latest month can then be sent to-dos and mail.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using CMS.Controllers.Emails;
using CMS.Model;
using CMS.Tools.Net;

namespace CMS.Controllers.Projects
{
    /// <summary>
    /// The projects module: projects with their contracts, currencies, modifications, company
    /// assignments and executing companies, and the monthly performance of the projects with its
    /// acknowledgment by the project managers. Rights that take a region hold for the projects of
    /// that region; no region means any.
    /// </summary>
    public class ProjectsController : GeneralController, IAttachmentManager<Project, ProjectAttachment>, IAttachmentManager<Modification, ModificationAttachment>
    {
        public ProjectsController(Configuration.ConnectionManager connectionManager, string userName) : base(connectionManager, userName)
        {
        }

        public ProjectsController(string userName) : base(userName)
        {
        }

        #region Rights
        public bool CanEdit()
        {
            return HasRight(Rights.EditProjects);
        }

        /// <summary>
        /// The region-aware form: the right is checked for the given region.
        /// </summary>
        public bool CanEdit(Region region)
        {
            return HasRight(Rights.EditProjects, region);
        }

        /// <summary>
        /// Loads the project by ID and checks the edit right for its region; false when no project
        /// is found.
        /// </summary>
        public bool CanEditItem(int projectID)
        {
            var project = GetProject(projectID);
            return project != null && CanEdit(project.Region);
        }

        public bool CanCopy()
        {
            return HasRight(Rights.CopyProjects);
        }

        public bool CanEditAcknowledgment()
        {
            return HasRight(Rights.AcknowledgePerformance);
        }

        public bool CanPrint(Region region)
        {
            return HasRight(Rights.PrintProjects, region);
        }

        public bool CanShowOverview(Region region)
        {
            return HasRight(Rights.ShowProjectOverview, region);
        }

        public bool CanExport(Region region)
        {
            return HasRight(Rights.ExportProjects, region);
        }

        public bool CanEditPerformance(Region region)
        {
            return HasRight(Rights.EditPerformance, region);
        }

        public bool CanEditPerformanceMonth(Region region)
        {
            return HasRight(Rights.EditPerformanceMonths, region);
        }
        #endregion

        #region Projects
        public Project GetMyProject()
        {
            return User.Project;
        }

        /// <summary>
        /// Added to the context only; it is stored on the next save.
        /// </summary>
        public Project AddProject()
        {
            var item = new Project();
            context.Projects.Add(item);
            return item;
        }

        public void LoadProjectDetails(List<Project> items)
        {
            // A null or empty list returns before any query is built.
            if (items == null || items.Count == 0)
            {
                return;
            }
            // Only the IDs of the caller's projects go into the query; Contains becomes an IN
            // condition.
            var ids = items.ConvertAll(x => x.ID);
            // The result is not returned; the query attaches the collections to the tracked
            // projects the caller holds.
            var query = (from Project x in context.Projects.Include(i => i.Status).Include(i => i.ProjectManager).Include(i => i.Currencies).Include(i => i.Modifications).Include(i => i.ProjectCompanies).Include(i => i.ProjectEmployees).Include(i => i.WBSItems) where ids.Contains(x.ID) select x);
            var result = Executor.GetList(query);
        }

        /// <summary>
        /// Puts the project in the recycle bin with the reason the user gave.
        /// </summary>
        public void DeleteProject(Project item, string reason)
        {
            // Only flags are set; the row stays in the database and the change needs a save.
            item.Deleted = true;
            item.DeletionReason = reason;
        }

        /// <summary>
        /// Adds a project with the data, currencies, executing companies and the company and
        /// employee assignments of the source; modifications and attachments stay with the source.
        /// </summary>
        public Project CopyProject(Project source)
        {
            var item = new Project();
            context.Projects.Add(item);
            // Clones the source's scalar values as tracked now, unsaved edits included.
            var values = context.Entry(source).CurrentValues.Clone();
            // The clone carries the source key; resetting it to 0 keeps the copy from taking the
            // source's ID.
            values["ID"] = 0;
            // SetValues copies scalar properties only, so the references below are set by hand.
            context.Entry(item).CurrentValues.SetValues(values);
            // These references point at the same shared entities as the source; they are not
            // duplicated.
            item.Country = source.Country;
            item.Region = source.Region;
            item.Status = source.Status;
            item.ProjectManager = source.ProjectManager;
            item.Contract = source.Contract;
            // Each project gets its own currency rows, because DeleteProjectCurrency deletes the
            // row itself and a shared one would vanish from the source too.
            foreach (var currency in source.Currencies)
            {
                var copy = new Currency() { Name = currency.Name };
                context.Currencies.Add(copy);
                item.Currencies.Add(copy);
            }
            // Executing companies are shared entities, so the same companies are just added to the
            // new project.
            foreach (var company in source.ExecutingCompanies)
            {
                item.ExecutingCompanies.Add(company);
            }
            foreach (var projectCompany in source.ProjectCompanies)
            {
                // New assignment rows that point at the same companies and categories;
                // subcontracts of the source assignments are not copied.
                context.ProjectCompanies.Add(new ProjectCompany() { Project = item, Company = projectCompany.Company, Category = projectCompany.Category, Inactive = projectCompany.Inactive });
            }
            foreach (var projectEmployee in source.ProjectEmployees)
            {
                context.ProjectEmployees.Add(new ProjectEmployee() { Project = item, Employee = projectEmployee.Employee, Responsibility = projectEmployee.Responsibility, Inactive = projectEmployee.Inactive });
            }
            return item;
        }
        #endregion

        #region Contracts
        public Contract AddContract()
        {
            var item = new Contract();
            context.Contracts.Add(item);
            return item;
        }

        /// <summary>
        /// The projects of the contract are left without one.
        /// </summary>
        public void DeleteContract(Contract item)
        {
            // Projects are unlinked first, so none of them still refers to the contract being
            // deleted.
            Executor.GetList(from Project x in context.Projects where x.Contract.ID == item.ID select x).ForEach(x => x.Contract = null);
            this.DeleteItem(item, context.Contracts);
        }
        #endregion

        #region Currencies
        public List<Currency> GetProjectCurrencies(Project project)
        {
            // Reads through the project's collection, sorted by name.
            return Executor.GetList(context.Projects.Where(x => x.ID == project.ID).SelectMany(x => x.Currencies).OrderBy(x => x.Name));
        }

        public Currency AddProjectCurrency(Project project)
        {
            var item = new Currency();
            context.Currencies.Add(item);
            // The currency is added both to the context and to the project's collection, so it is
            // stored linked to the project.
            project.Currencies.Add(item);
            return item;
        }

        public void DeleteProjectCurrency(Currency item)
        {
            this.DeleteItem(item, context.Currencies);
        }
        #endregion

        #region Modifications
        public List<Modification> GetModifications(Project project)
        {
            return Executor.GetList(context.Projects.Where(x => x.ID == project.ID).SelectMany(x => x.Modifications).OrderBy(x => x.ModificationDate));
        }

        public Modification AddModification(Project project)
        {
            var item = new Modification();
            context.Modifications.Add(item);
            project.Modifications.Add(item);
            return item;
        }

        public void DeleteModification(Modification item)
        {
            // Snapshot with ToList, because deleting attachments can change the collection being
            // walked; attachments go before the modification.
            item.Attachments.ToList().ForEach(DeleteAttachment);
            this.DeleteItem(item, context.Modifications);
        }
        #endregion

        #region Points of contact and warranties
        /// <summary>
        /// One overload per point-of-contact type, each with its own entity set.
        /// </summary>
        public void DeletePointOfContact(ProjectContractingPointOfContact item)
        {
            this.DeleteItem(item, context.Set<ProjectContractingPointOfContact>());
        }

        public void DeletePointOfContact(ProjectTechnicalPointOfContact item)
        {
            this.DeleteItem(item, context.Set<ProjectTechnicalPointOfContact>());
        }

        public Warranty AddWarranty(Project project)
        {
            var item = new Warranty();
            context.Set<Warranty>().Add(item);
            // Linked to the project through its Warranty collection.
            project.Warranty.Add(item);
            return item;
        }

        public void DeleteWarranty(Warranty item)
        {
            this.DeleteItem(item, context.Set<Warranty>());
        }
        #endregion

        #region Attachments
        public List<ProjectAttachment> GetAttachments(Project item)
        {
            return Executor.GetList(context.Projects.Where(x => x.ID == item.ID).SelectMany(x => x.Attachments));
        }

        public ProjectAttachment AddAttachment(Project item, string fileName)
        {
            // Creates the attachment in the project's collection through the shared
            // file-attachment helper.
            return AddFileAttachment(item.Attachments, fileName);
        }

        public void DeleteAttachment(ProjectAttachment item)
        {
            // Deletion goes through DeleteFileAttachment with the project attachment set.
            DeleteFileAttachment(item, context.ProjectAttachments);
        }

        public List<ModificationAttachment> GetAttachments(Modification item)
        {
            return Executor.GetList(context.Modifications.Where(x => x.ID == item.ID).SelectMany(x => x.Attachments));
        }

        public ModificationAttachment AddAttachment(Modification item, string fileName)
        {
            return AddFileAttachment(item.Attachments, fileName);
        }

        public void DeleteAttachment(ModificationAttachment item)
        {
            DeleteFileAttachment(item, context.ModificationAttachments);
        }
        #endregion

        #region Companies and employees
        public List<ProjectCompany> GetProjectCompanies(Project project)
        {
            // Company and Category are loaded with each row; the list is sorted by company name.
            var query = (from ProjectCompany x in context.ProjectCompanies.Include(i => i.Company).Include(i => i.Category) where x.ProjectID == project.ID orderby x.Company.Name select x);
            return Executor.GetList(query);
        }

        public ProjectCompany AddCompanyToProject(Company company, Project project)
        {
            // Both the navigation and the ID properties are set, so the key values hold before any
            // save.
            var item = new ProjectCompany()
            {
                Company = company,
                CompanyID = company.ID,
                Project = project,
                ProjectID = project.ID
            };
            context.ProjectCompanies.Add(item);
            return item;
        }

        /// <summary>
        /// Deletes the assignment with its subcontracts; the VM takes the employees off itself.
        /// </summary>
        public void RemoveCompanyFromProject(ProjectCompany item)
        {
            // Subcontracts go first, so none is left pointing at the deleted assignment.
            Executor.GetList(from Subcontract x in context.Subcontracts where x.ProjectCompany.ID == item.ID select x).ForEach(RemoveSubcontract);
            this.DeleteItem(item, context.ProjectCompanies);
        }

        public List<ProjectEmployee> GetProjectEmployees(Company company, Project project)
        {
            // Only employees of the given company who are assigned to the project, sorted by last
            // name and then first name.
            var query = (from ProjectEmployee x in context.ProjectEmployees.Include(i => i.Employee) where x.ProjectID == project.ID && x.Employee.CompanyID == company.ID orderby x.Employee.LastName, x.Employee.FirstName select x);
            return Executor.GetList(query);
        }

        public Subcontract AddSubcontract(ProjectCompany projectCompany)
        {
            var item = new Subcontract()
            {
                ProjectCompany = projectCompany
            };
            context.Subcontracts.Add(item);
            return item;
        }

        public void RemoveSubcontract(Subcontract item)
        {
            this.DeleteItem(item, context.Subcontracts);
        }

        public List<Company> GetExecutingCompanies(Project project)
        {
            return Executor.GetList(context.Projects.Where(x => x.ID == project.ID).SelectMany(x => x.ExecutingCompanies).OrderBy(x => x.Name));
        }

        public void AddExecutingCompany(Company company, Project project)
        {
            // Changes only the many-to-many collection; the company entity itself is not touched.
            project.ExecutingCompanies.Add(company);
        }

        public void DeleteExecutingCompany(Company company, Project project)
        {
            project.ExecutingCompanies.Remove(company);
        }
        #endregion

        #region Performance
        public List<PerformanceMonth> GetPerformanceMonths()
        {
            return Executor.GetList(from PerformanceMonth x in context.PerformanceMonths orderby x.Month select x);
        }

        public PerformanceMonth GetLastPerformanceMonth()
        {
            // The latest month is the one with the highest Month value.
            return Executor.GetFirstOrDefault(from PerformanceMonth x in context.PerformanceMonths orderby x.Month descending select x);
        }

        /// <summary>
        /// Gives the month that already exists, else adds it with an entry for each of the user's
        /// active projects.
        /// </summary>
        public PerformanceMonth AddPerformanceMonth(int year, int month)
        {
            // Normalised to day 1, so (year, 3) always finds or creates the same month; a month
            // outside 1 to 12 makes DateTime throw.
            var date = new DateTime(year, month, 1);
            var item = Executor.GetFirstOrDefault(from PerformanceMonth x in context.PerformanceMonths where x.Month == date select x);
            // An existing month comes back unchanged and gets no new entries, so repeated calls do
            // not duplicate them.
            if (item == null)
            {
                item = new PerformanceMonth()
                {
                    Month = date
                };
                context.PerformanceMonths.Add(item);
                // The month and all its entries are added in one unsaved batch.
                GetProjects().ForEach(x => AddPerformance(item, x));
            }
            return item;
        }

        public void DeletePerformanceMonth(PerformanceMonth item)
        {
            // Entries are deleted before their month.
            GetPerformances(item).ForEach(DeletePerformance);
            this.DeleteItem(item, context.PerformanceMonths);
        }

        public List<Performance> GetPerformances(PerformanceMonth month)
        {
            // Sorted by the project name copied into the entry, not by the current project.
            return Executor.GetList(from Performance x in context.Performances where x.PerformanceMonthID == month.ID orderby x.ProjectName select x);
        }

        /// <summary>
        /// The entry starts from the project's last percent complete.
        /// </summary>
        public Performance AddPerformance(PerformanceMonth month, Project project)
        {
            // PercentComplete is set before SetPerformanceData, which works out the amounts from
            // it.
            var item = new Performance()
            {
                PerformanceMonth = month,
                PercentComplete = project.PercentComplete
            };
            SetPerformanceData(item, project);
            context.Performances.Add(item);
            return item;
        }

        public void DeletePerformance(Performance item)
        {
            this.DeleteItem(item, context.Performances);
        }

        /// <summary>
        /// Takes the project's data as stored now (it may have been edited in another dialog) into
        /// the entry again; the percent complete stays.
        /// </summary>
        public void UpdatePerformance(Performance item)
        {
            // An entry without a project ID, or whose project is no longer found, is left as it
            // is.
            var project = item.ProjectID.HasValue ? GetProject(item.ProjectID.Value) : null;
            if (project != null)
            {
                // Refreshes first, so the copy below takes the project's stored values rather than
                // stale ones in the context.
                RefreshProjectMainInfo(project);
                SetPerformanceData(item, project);
            }
        }

        /// <summary>
        /// Copies the project's data and, from the entry of the project in the month before, the
        /// last performance; the amounts follow from the percent complete of the total amount.
        /// </summary>
        private void SetPerformanceData(Performance item, Project project)
        {
            var month = item.PerformanceMonth.Month;
            // The latest entry of the same project in any earlier month, not just the month right
            // before; the entry's own month is left out by the strict comparison.
            var last = Executor.GetFirstOrDefault(from Performance x in context.Performances where x.ProjectID == project.ID && x.PerformanceMonth.Month < month orderby x.PerformanceMonth.Month descending select x);
            item.ProjectID = project.ID;
            item.ProjectName = project.Name;
            item.ProjectNumber = project.ProjectNumber;
            item.SolicitationNumber = project.SolicitationNumber;
            item.CostAccount = project.CostAccount;
            // A missing contract, manager, region or status gives a null name.
            item.Contract = project.Contract?.Name;
            item.ProjectManager = project.ProjectManager?.Name;
            item.Region = project.Region?.Name;
            item.Status = project.Status?.Name;
            item.AwardDate = project.AwardDate;
            item.StartDate = project.ContractualStartDate;
            item.EndDate = project.ContractualEndDate;
            item.ProjectAmount = project.Amount;
            item.ModificationsAmount = project.ModificationsAmount;
            item.TotalAmount = project.TotalAmount;
            item.LastPerformance = last?.PerformanceAmount;
            item.LastPercentComplete = last?.PercentComplete;
            // Example: total 200000 and 25 percent give performance 50000 and remaining 150000;
            // with last performance 30000 the current performance is 20000, and with no earlier
            // entry it is the full 50000.
            item.PerformanceAmount = project.TotalAmount * item.PercentComplete / 100;
            item.RemainingAmount = project.TotalAmount - item.PerformanceAmount;
            item.CurrentPerformance = item.PerformanceAmount - (item.LastPerformance ?? 0);
        }

        /// <summary>
        /// Gives each project manager with entries not yet verified in the last month a to-do that
        /// opens the acknowledgment, mails them when sendMail is set, and saves.
        /// </summary>
        public void RequestAcknowledgment(DateTime? dueDate, string text, bool sendMail)
        {
            // Without any month nothing happens, and nothing is saved.
            var month = GetLastPerformanceMonth();
            if (month == null)
            {
                return;
            }
            // Only unverified entries that are tied to a project count.
            var ids = GetPerformances(month).Where(x => !x.Verified && x.ProjectID.HasValue).Select(x => x.ProjectID.Value).ToList();
            // Distinct means a manager of several such projects gets one to-do and one address.
            var managers = Executor.GetList(from Project x in context.Projects where ids.Contains(x.ID) && x.ProjectManager != null select x.ProjectManager).Distinct().ToList();
            foreach (var manager in managers)
            {
                // Module and ItemSourceID tie the to-do to the acknowledgment of this month.
                context.TodoItems.Add(new TodoItem()
                {
                    Description = text,
                    DueDate = dueDate,
                    Creator = User.Employee,
                    Responsible = manager,
                    Module = ModuleType.Acknowledgement.ToString(),
                    ItemSourceID = month.ID,
                    IsNew = true
                });
            }
            // Managers without an e-mail address still get the to-do; when no address is left, no
            // mail is sent.
            var addresses = managers.Select(x => x.Email).Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
            if (sendMail && addresses.Length > 0)
            {
                var smtp = new SMTPManager(Configuration.Definitions.Config.GetCurrentConnection());
                // Errors the mailer reports go to OnDataError; the to-dos are still saved after
                // the send.
                smtp.Error += (sender, e) => OnDataError(e.GetException());
                smtp.SendMail(new EmailConfig()
                {
                    From = User.Employee?.Email,
                    FromName = User.FullName,
                    To = addresses,
                    Subject = CMS.ResX.CMS.RequestAcknowledgment,
                    Body = text
                });
            }
            // Saves the whole context, so other pending changes are stored along with the to-dos.
            SaveChanges();
        }

        /// <summary>
        /// The entries of the last month for the projects the user manages.
        /// </summary>
        public List<Performance> GetMyPerformances()
        {
            var month = GetLastPerformanceMonth();
            var employee = GetEmployee();
            // An empty list when there is no month yet or the user has no employee.
            if (month == null || employee == null)
            {
                return new List<Performance>();
            }
            var employeeID = employee.ID;
            // An entry is kept only if a project with its ID has the user as project manager.
            var query = (from Performance x in context.Performances where x.PerformanceMonthID == month.ID && context.Projects.Any(y => y.ID == x.ProjectID && y.ProjectManager.ID == employeeID) orderby x.ProjectName select x);
            return Executor.GetList(query);
        }

        /// <summary>
        /// The entries of the project in every month, oldest first.
        /// </summary>
        public List<Performance> GetTrendAnalysisPerformance(Performance item)
        {
            // Every month of the entry's project, the given month and later ones included.
            return Executor.GetList(from Performance x in context.Performances where x.ProjectID == item.ProjectID orderby x.PerformanceMonth.Month select x);
        }

        /// <summary>
        /// The entries of the project up to the month of the given one, oldest first.
        /// </summary>
        public List<Performance> GetTrendAnalysisCurrentPerformance(Performance item)
        {
            var month = item.PerformanceMonth.Month;
            // The comparison is inclusive, so the given month is the last point of the trend.
            return Executor.GetList(from Performance x in context.Performances where x.ProjectID == item.ProjectID && x.PerformanceMonth.Month <= month orderby x.PerformanceMonth.Month select x);
        }
        #endregion
    }
}
