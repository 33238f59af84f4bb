using CMS.Controllers.General;
using CMS.Model;
using CMS.Tools;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace CMS.Controllers {
	public class GeneralController : CMSController, IGeneralController, IDBControllerBase {
		public GeneralController(string userName) : this(null, userName) { }

		public GeneralController(Configuration.ConnectionManager connectionManager, string userName) : base(connectionManager) {
			UserName = userName;
			if(User == null) {
				// Roles, project, visible projects and employee are loaded together here, so the
				// rights checks and GetEmployee() need no further query for them.
				User = Executor.GetFirstOrDefault(context.Users.Include(x => x.GeneralRoles).Include(x => x.Project).Include(x => x.VisibleProjects).Include(x => x.Employee).Where(x => x.UserName == UserName));
				// When no user has this name the constructor throws, so a constructed controller
				// always has a User.
				if(User == null) {
					throw new ApplicationException("User not found");
				}
			}
		}

		public User User { get; }
		public string UserName { get; }

		#region Rights methods
		/// <summary>
		/// Rights are matched by the enum member's name, so renaming a Rights member stops it
		/// matching the stored right names.
		/// </summary>
		public virtual bool HasRight(Rights right) {
			if(User == null) {
				return false;
			}
			string r = right.ToString();
			return User.GeneralRoles.Any(x => x.Rights.Any(y => y.Name == r));
		}
		#endregion

		#region Project methods
		public List<Project> GetProjects() {
			return GetProjects(false);
		}

		/// <summary>
		/// Only non-archived projects are returned here; the synchronous overload can return
		/// archived ones.
		/// </summary>
		public async Task<List<Project>> GetProjectsAsync() {
			List<Project> projects = new List<Project>();
			if(User != null) {
				if(HasRight(Rights.ViewAllProjects)) {
					projects = await (from a in context.Projects.Include(x => x.Country).Include(x => x.Currencies).Include(x => x.Region).Include(x => x.Modifications).Include(x => x.Contract).Where(x => x.Deleted == false && x.InArchive == false) select a).ToListAsync();
				} else {
					//First get all from the specified region
					string right = Rights.ViewProjects.ToString();
					// Only roles tied to a region and granting ViewProjects add projects; the
					// Contains check stops a region shared by several roles adding a project
					// twice.
					foreach(Role role in User.GeneralRoles) {
						if(role.RegionID != null) {
							if(role.Rights.Any(x => x.Name == right)) {
								List<Project> list = await (from a in context.Projects.Include(x => x.Country).Include(x => x.Currencies).Include(x => x.Region).Include(x => x.Modifications).Include(x => x.Contract).Where(x => x.Deleted == false && x.InArchive == false && x.RegionID != null && x.RegionID == role.RegionID) select a).ToListAsync();
								foreach(Project item in list) {
									if(!projects.Contains(item)) {
										projects.Add(item);
									}
								}
							}
						}
					}
					//Finally add all other projects the user may view
					foreach(Project project in await (from a in context.VisibleProjects.Where(x => x.User.ID == User.ID) select a.Project).ToListAsync()) {
						// Projects reached through VisibleProjects are not eagerly loaded with the
						// Includes above, so deleted and archived ones are filtered here in
						// memory.
						if(!project.Deleted && !project.InArchive && !projects.Contains(project)) {
							projects.Add(project);
						}
					}
				}
			}
			// List.Sort with no comparer needs Project to implement IComparable, or it throws
			// InvalidOperationException.
			projects.Sort();
			return projects;
		}

		/// <summary>
		/// When showArchive is true, only archived projects are returned, not archived plus active.
		/// </summary>
		public List<Project> GetProjects(bool showArchive) {
			List<Project> projects = new List<Project>();
			if(User != null) {
				if(HasRight(Rights.ViewAllProjects)) {
					IQueryable<Project> query = from a in context.Projects.Include(x => x.Country).Include(x => x.Currencies).Include(x => x.Region).Include(x => x.Modifications).Include(x => x.Contract).Where(x => x.Deleted == false && x.InArchive == showArchive) select a;
					projects = Executor.GetList(query);
				} else {
					//First get all from the specified region
					string right = Rights.ViewProjects.ToString();
					foreach(Role role in User.GeneralRoles) {
						if(role.RegionID != null) {
							if(role.Rights.Any(x => x.Name == right)) {
								IQueryable<Project> query = from a in context.Projects.Include(x => x.Country).Include(x => x.Currencies).Include(x => x.Region).Include(x => x.Modifications).Include(x => x.Contract).Where(x => x.Deleted == false && x.InArchive == showArchive && x.RegionID != null && x.RegionID == role.RegionID) select a;
								foreach(Project item in Executor.GetList(query)) {
									if(!projects.Contains(item)) {
										projects.Add(item);
									}
								}
							}
						}
					}
					//Finally add all other projects the user may view
					IQueryable<Project> projectsQry = from a in context.VisibleProjects.Where(x => x.User.ID == User.ID) select a.Project;
					foreach(Project project in Executor.GetList(projectsQry)) {
						if(!project.Deleted && project.InArchive == showArchive && !projects.Contains(project)) {
							projects.Add(project);
						}
					}
				}
			}
			projects.Sort();
			return projects;
		}

		/// <summary>
		/// Returns null for a missing or deleted ID; archived projects are still returned.
		/// </summary>
		public Project GetProject(int id) {
			IQueryable<Project> query = from a in context.Projects.Include(x => x.Country).Include(x => x.Currencies).Include(x => x.Region).Include(x => x.Modifications).Include(x => x.Contract).Where(x => x.ID == id && x.Deleted == false) select a;
			return Executor.GetFirstOrDefault(query);
		}

		/// <summary>
		/// Only the collections listed here are reloaded; any other loaded navigation keeps its
		/// current contents.
		/// </summary>
		public void RefreshProject(Project item) {
			RefreshProjectMainInfo(item);
			context.ReloadCollection(item, x => x.Warranty);
			context.ReloadCollection(item, x => x.ContractingPointsOfContact);
			context.ReloadCollection(item, x => x.TechnicalPointsOfContact);
			context.ReloadCollection(item, x => x.Currencies);
			context.ReloadCollection(item, x => x.Modifications);
			context.ReloadCollection(item, x => x.ProjectCompanies);
			context.ReloadCollection(item, x => x.ProjectEmployees);
			context.ReloadCollection(item, x => x.WBSItems);
		}

		public void RefreshProjectMainInfo(Project item) {
			this.RefreshItem(item, context.Projects);
		}
		#endregion

		#region Company methods
		public List<Company> GetCompanies() {
			IQueryable<Company> query = from a in context.Companies where a.Deleted == false select a;
			return Executor.GetList(query);
		}

		public List<Company> GetCompanies(int projectID) {
			IQueryable<Company> query = (from a in context.ProjectCompanies where a.ProjectID == projectID && a.Inactive == false && a.Company != null && a.Company.Deleted == false select a.Company);
			// Distinct drops a company linked by more than one active ProjectCompanies row before
			// sorting by name.
			return (from a in Executor.GetList(query).Distinct() orderby a.Name select a).ToList();
		}

		public Company GetCompany(int id) {
			IQueryable<Company> query = from a in context.Companies where a.ID == id && a.Deleted == false select a;
			return Executor.GetFirstOrDefault(query);
		}
		#endregion

		#region Employee methods
		public List<Employee> GetEmployees() {
			IQueryable<Employee> query = from a in context.Employees where a.Deleted == false select a;
			return Executor.GetList(query);
		}

		public List<Employee> GetEmployees(int projectID) {
			IQueryable<Employee> query = (from a in context.ProjectEmployees where a.ProjectID == projectID && a.Inactive == false && a.Employee != null && a.Employee.Deleted == false select a.Employee);
			// Unlike the companies list, this list is not sorted.
			return new List<Employee>(Executor.GetList(query).Distinct());
		}

		public Employee GetEmployee(int id) {
			IQueryable<Employee> query = from a in context.Employees where a.ID == id && a.Deleted == false select a;
			return Executor.GetFirstOrDefault(query);
		}

		public Employee GetEmployee() {
			// Null when the user has no linked employee.
			return User.Employee;
		}
		#endregion

		#region E-mail list methods
		/// <summary>
		/// The lists of the project, or the global lists for null; by name.
		/// </summary>
		public List<EmailList> GetEmailLists(int? projectID = null) {
			IQueryable<EmailList> query = context.EmailLists.Where(x => x.ProjectID == projectID).OrderBy(x => x.Name);
			return Executor.GetList(query);
		}

		/// <summary>
		/// A new list of the project, or a global list for null; added, not saved.
		/// </summary>
		public EmailList AddEmailList(int? projectID = null) {
			EmailList result = new EmailList() { ProjectID = projectID };
			context.EmailLists.Add(result);
			return result;
		}

		public void DeleteEmailList(EmailList item) {
			// The list items are copied first so deleting them does not change the sequence being
			// enumerated. Items are removed before their list.
			item.Items.ToList().ForEach(x => DeleteEmailListItem(x));
			DeleteItem(item, context.EmailLists);
		}

		public EmailListItem AddEmailListItem(EmailList list) {
			EmailListItem result = new EmailListItem() {
				List = list
			};
			context.EmailListItems.Add(result);
			return result;
		}

		public void DeleteEmailListItem(EmailListItem item) {
			DeleteItem(item, context.EmailListItems);
		}

		public void RefreshEmailListItem(EmailListItem item) {
			RefreshItem(item, context.EmailListItems);
		}
		#endregion

		#region Project assignments
		public ProjectEmployee AddEmployeeToProject(Employee employee, Project project) {
			var item = new ProjectEmployee() {
				Employee = employee,
				Project = project,
				ProjectID = project.ID
			};
			context.ProjectEmployees.Add(item);
			return item;
		}

		public void RemoveEmployeeFromProject(ProjectEmployee item) {
			this.DeleteItem(item, context.ProjectEmployees);
		}
		#endregion

		#region Region rights
		/// <summary>
		/// The right counts from a role without a region, or from one of the given region; with no
		/// region given, from any role.
		/// </summary>
		public bool HasRight(Rights right, Region region) {
			string r = right.ToString();
			return User.GeneralRoles.Any(x => (region == null || x.RegionID == null || x.RegionID == region.ID) && x.Rights.Any(y => y.Name == r));
		}
		#endregion

		#region Lookup lists
		public List<CompanyCategory> GetCompanyCategories() {
			return GetOptions(context.CompanyCategories);
		}

		public List<Language> GetLanguages() {
			return GetOptions(context.Languages);
		}

		public List<ProjectStatus> GetProjectStatuses() {
			return GetOptions(context.ProjectStatuses);
		}

		public List<OpportunityStatus> GetOpportunityStatuses() {
			return GetOptions(context.OpportunityStatuses);
		}

		public List<TenderType> GetTenderTypes() {
			return GetOptions(context.TenderTypes);
		}

		public List<Country> GetCountries() {
			return GetOptions(context.Countries);
		}

		/// <summary>
		/// All regions, of every country, in one list.
		/// </summary>
		public List<Region> GetRegions() {
			return GetOptions(context.Regions);
		}

		public List<BuildingType> GetBuildingTypes() {
			return GetOptions(context.BuildingTypes);
		}

		public List<CertificateType> GetCertificateTypes() {
			return GetOptions(context.CertificateTypes);
		}

		public List<DeficiencyType> GetDeficiencyTypes() {
			return GetOptions(context.DeficiencyTypes);
		}

		public List<DeficiencyStatus> GetDeficiencyStatuses() {
			return GetOptions(context.DeficiencyStatuses);
		}

		public List<ContractType> GetContractTypes() {
			return GetOptions(context.ContractTypes);
		}

		public List<ContractStatus> GetContractStatuses() {
			return GetOptions(context.ContractStatuses);
		}

		public List<TodoStatus> GetTodoStatuses() {
			return GetOptions(context.TodoStatuses);
		}

		public List<TodoPriority> GetTodoPriorities() {
			return GetOptions(context.TodoPriorities);
		}

		public List<TimeCategory> GetTimeCategories() {
			return GetOptions(context.TimeCategories);
		}

		public List<QCPhase> GetQCPhases() {
			return GetOptions(context.QCPhases);
		}

		public List<QCTrade> GetQCTrades() {
			return GetOptions(context.QCTrades);
		}

		/// <summary>
		/// The check templates of the library, pending ones included, by check text.
		/// </summary>
		public List<QCTemplate> GetQCTemplates() {
			IQueryable<QCTemplate> query = context.Set<QCTemplate>().Include(x => x.QCPhase).Include(x => x.QCTrade).OrderBy(x => x.Check);
			return Executor.GetList(query);
		}

		public List<Contract> GetContracts() {
			IQueryable<Contract> query = from a in context.Contracts orderby a.Name select a;
			return Executor.GetList(query);
		}

		/// <summary>
		/// The meeting templates by name, with their topics.
		/// </summary>
		public List<MeetingTemplate> GetMeetingTemplates() {
			return Executor.GetList(context.MeetingTemplates.Include(x => x.Topics).OrderBy(x => x.Name));
		}

		/// <summary>
		/// The report layouts of the module, sorted by name.
		/// </summary>
		public List<Report> GetReports(ModuleType module) {
			string name = module.ToString();
			IQueryable<Report> query = from a in context.Set<Report>() where a.Module == name orderby a.Name select a;
			return Executor.GetList(query);
		}

		/// <summary>
		/// The entries of an option list in the order the user gave them.
		/// </summary>
		protected List<T> GetOptions<T>(DbSet<T> options) where T : OptionBase {
			return Executor.GetList(options.OrderBy(x => x.Order));
		}
		#endregion

		#region Concrete register
		/// <summary>
		/// The company-wide concrete types (of no project), by number.
		/// </summary>
		public List<Concrete> GetAllConcretes() {
			return Executor.GetList(context.Concretes.Include(x => x.Company).Where(x => x.ProjectID == null).OrderBy(x => x.Number));
		}

		public void DeleteConcrete(Concrete item) {
			DeleteItem(item, context.Concretes);
		}

		public void RefreshConcrete(Concrete item) {
			RefreshItem(item, context.Concretes);
		}
		#endregion

		#region Image files
		/// <summary>
		/// Reads an image file (jpg, bmp, wmf, emf or png) as bitmap bytes; throws for a missing
		/// file or another format.
		/// </summary>
		protected byte[] LoadFile(string fileName) {
			// A missing file is reported before the extension is checked.
			if(!File.Exists(fileName)) {
				throw new FileNotFoundException(string.Format(CMS.ResX.CMS.FileNotFound, fileName));
			}

			// The comparison ignores case, so ".PNG" passes. Only these five extensions are
			// accepted; for example, ".jpeg" and ".gif" are rejected.
			var ext = Path.GetExtension(fileName).ToLower();
			if(ext != ".jpg" &&
				ext != ".bmp" &&
				ext != ".wmf" &&
				ext != ".emf" &&
				ext != ".png") {
				throw new NotSupportedException("Cannot use file format");
			} else {
				// Convert to bitmap
				System.Drawing.Image image = System.Drawing.Image.FromFile(fileName);
				System.Drawing.Bitmap originalImage = new System.Drawing.Bitmap(image);
				image.Dispose();
				return CMS.Tools.Drawing.Images.ImageToByteArray(originalImage);
			}
		}
		#endregion

		#region Purge methods
		/// <summary>
		/// Removes the project for good with all its data (WBS, drawings, meetings, daily reports,
		/// deficiencies, photos, QC, concrete, ...) and queues their stored files; a user whose
		/// current project it is keeps none. Nothing is saved here.
		/// </summary>
		public void AdminDeleteProject(Project item) {
			var purged = new HashSet<object>();
			Func<object, bool> owned = x => !(x is User);
			int id = item.ID;
			// Rows that name the project by its ID alone.
			PurgeRows(context.Set<QCList>().Where(x => x.ProjectID == id), owned, purged);
			PurgeRows(context.Set<DeficiencyOccasion>().Where(x => x.ProjectID == id), owned, purged);
			PurgeRows(context.Set<ConcretePlacement>().Where(x => x.ProjectID == id), owned, purged);
			PurgeRows(context.Set<ConcreteDeliverySlip>().Where(x => x.ProjectID == id), owned, purged);
			PurgeRows(context.Set<Concrete>().Where(x => x.ProjectID == id), owned, purged);
			PurgeRows(context.Set<Performance>().Where(x => x.ProjectID == id), owned, purged);
			PurgeRows(context.Set<TodoItem>().Where(x => x.ProjectID == id), owned, purged);
			PurgeRows(context.SendingItems.Where(x => x.ProjectID == id), owned, purged);
			PurgeRows(context.Designers.Where(x => x.ProjectID == id), owned, purged);
			Purge(item, owned, purged);
		}

		/// <summary>
		/// Removes the company for good with its employees, project assignments, departments,
		/// certificates and attachments; other rows that name it lose the reference. Nothing is
		/// saved here.
		/// </summary>
		public void AdminDeleteCompany(Company item) {
			Purge(item, OwnedByAddress, new HashSet<object>());
		}

		/// <summary>
		/// Removes the employee for good with the project assignments, certificates and
		/// attachments; other rows that name the employee (a user, a project manager, ...) lose
		/// the reference. Nothing is saved here.
		/// </summary>
		public void AdminDeleteEmployee(Employee item) {
			Purge(item, OwnedByAddress, new HashSet<object>());
		}

		private static bool OwnedByAddress(object row) {
			return row is FileAttachment || row is Certificate || row is EmployeeCertificate || row is ProjectEmployee || row is Department;
		}

		private void PurgeRows<T>(IQueryable<T> rows, Func<object, bool> owned, HashSet<object> purged) where T : class {
			foreach(T row in Executor.GetList(rows)) {
				Purge(row, owned, purged);
			}
		}

		/// <summary>
		/// Deletes the entity and, first, every row that depends on it through a relationship of
		/// the model: a row that can't stand without it, or that the owned check accepts, is purged
		/// the same way; any other row loses its reference when the entity is deleted. Stored
		/// files of purged attachments are queued for deletion.
		/// </summary>
		private void Purge(object entity, Func<object, bool> owned, HashSet<object> purged) {
			if(!purged.Add(entity)) {
				return;
			}
			ObjectContext objectContext = context.GetObjectContext();
			MetadataWorkspace workspace = objectContext.MetadataWorkspace;
			var types = (ObjectItemCollection)workspace.GetItemCollection(DataSpace.OSpace);
			RelationshipManager relationships = objectContext.ObjectStateManager.GetRelationshipManager(entity);
			bool stored = objectContext.ObjectStateManager.GetObjectStateEntry(entity).State != EntityState.Added;
			foreach(AssociationType association in workspace.GetItems<AssociationType>(DataSpace.OSpace)) {
				for(int i = 0; i < 2 && stored; i++) {
					AssociationEndMember principal = association.AssociationEndMembers[i];
					AssociationEndMember dependent = association.AssociationEndMembers[1 - i];
					if(principal.RelationshipMultiplicity == RelationshipMultiplicity.Many || dependent.RelationshipMultiplicity != RelationshipMultiplicity.Many || !types.GetClrType(principal.GetEntityType()).IsInstanceOfType(entity)) {
						continue;
					}
					IRelatedEnd rows = relationships.GetRelatedEnd(association.FullName, dependent.Name);
					rows.Load();
					var copy = new List<object>();
					foreach(object row in rows) {
						copy.Add(row);
					}
					foreach(object row in copy) {
						if(principal.RelationshipMultiplicity == RelationshipMultiplicity.One || owned(row)) {
							Purge(row, owned, purged);
						}
					}
				}
			}
			if(entity is IFileAttachment file && file.GUID != null) {
				FilesToDelete.Add(file.GUID.Value);
			}
			objectContext.DeleteObject(entity);
		}
		#endregion
	}
}
