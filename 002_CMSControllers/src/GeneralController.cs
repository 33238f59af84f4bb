using CMS.Controllers.General;
using CMS.Model;
using CMS.Tools;
using System;
using System.Collections.Generic;
using System.Data.Entity;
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
		public List<ProjectStatus> GetProjectStatuses() {
			IQueryable<ProjectStatus> query = from a in context.ProjectStatuses orderby a.Order select a;
			return Executor.GetList(query);
		}

		public List<Country> GetCountries() {
			IQueryable<Country> query = from a in context.Countries orderby a.Order select a;
			return Executor.GetList(query);
		}

		public List<CompanyCategory> GetCompanyCategories() {
			IQueryable<CompanyCategory> query = from a in context.CompanyCategories orderby a.Order select a;
			return Executor.GetList(query);
		}

		public List<ContractStatus> GetContractStatuses() {
			IQueryable<ContractStatus> query = from a in context.ContractStatuses orderby a.Order select a;
			return Executor.GetList(query);
		}

		public List<Contract> GetContracts() {
			IQueryable<Contract> query = from a in context.Contracts orderby a.Name select a;
			return Executor.GetList(query);
		}

		public List<DeficiencyStatus> GetDeficiencyStatuses() {
			IQueryable<DeficiencyStatus> query = from a in context.DeficiencyStatuses orderby a.Order select a;
			return Executor.GetList(query);
		}

		public List<DeficiencyType> GetDeficiencyTypes() {
			IQueryable<DeficiencyType> query = from a in context.DeficiencyTypes orderby a.Order select a;
			return Executor.GetList(query);
		}

		/// <summary>
		/// The report layouts of the module, sorted by name.
		/// </summary>
		public List<Report> GetReports(ModuleType module) {
			string name = module.ToString();
			IQueryable<Report> query = from a in context.Set<Report>() where a.Module == name orderby a.Name select a;
			return Executor.GetList(query);
		}
		#endregion
	}
}
