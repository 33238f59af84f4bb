/*
 * Exercises the recycle bin: soft-deleted projects, companies and employees are listed apart from
 * live rows. They are restored by AdminController's static undelete methods and saved by the
 * controller that loaded them, or removed for good by the AdminDelete methods together with their
 * dependents. Each test seeds its deleted rows directly or through ProjectsController, then reads
 * the result back through a fresh controller or context.
 */
using System;
using System.Data.Entity;
using System.Linq;
using CMS.Controllers.Admin;
using CMS.Controllers.Projects;
using CMS.Model;
using Xunit;

namespace CMS.Tests.Controllers.Admin
{
	/// <summary>
	/// The recycle bin through AdminController as RecycleBinViewModel calls it: restores on the
	/// type, then the screen's controller saves; deletes for good with everything that depends on
	/// the row.
	/// </summary>
	public sealed class RecycleBinTests : IDisposable
	{
		/// <summary>
		/// A new client database for each test, released in Dispose.
		/// </summary>
		readonly ClientDatabase database = new ClientDatabase();

		public void Dispose() => database.Dispose();

		[SkippableFact]
		public void SoftDeletedRowsAreRestored()
		{
			using (var projects = new ProjectsController("admin"))
			{
				// A soft delete with a reason: the project leaves GetProjects but stays in the
				// database.
				projects.DeleteProject(projects.GetProjects().Single(), "Contract cancelled");
				projects.SaveChanges();
			}
			using (var context = database.CreateContext())
			{
				// Adding the employee also adds its company; both are already flagged deleted.
				var company = new Company { Name = "Gone", Deleted = true };
				context.Employees.Add(new Employee { LastName = "Gone", Company = company, Deleted = true });
				context.SaveChanges();
			}

			using (var manager = new AdminController("admin"))
			{
				Assert.Empty(manager.GetProjects());
				// UndoDeleteProjectCommand, and UndoDeleteEmployeeCommand, which restores the
				// employee's deleted company first.
				var project = manager.GetDeletedProjects().Single();
				Assert.Equal("Contract cancelled", project.DeletionReason);
				// The undelete methods are static and only change the entity; manager.SaveChanges
				// stores the change because the entity came from manager's context.
				AdminController.AdminUndeleteProject(project);
				manager.SaveChanges();
				var employee = manager.GetDeletedEmployees().Single();
				// The employee's company and the deleted-companies entry are one tracked instance.
				Assert.Same(employee.Company, manager.GetDeletedCompanies().Single());
				AdminController.AdminUndeleteCompany(employee.Company);
				AdminController.AdminUndeleteEmployee(employee);
				manager.SaveChanges();
			}

			using (var manager = new AdminController("admin"))
			{
				Assert.Empty(manager.GetDeletedProjects());
				Assert.Empty(manager.GetDeletedCompanies());
				Assert.Empty(manager.GetDeletedEmployees());
				Assert.Single(manager.GetProjects());
				// Three counts the restored employee alongside the two seeded ones.
				Assert.Equal(3, manager.GetEmployees().Count);
			}
		}

		[SkippableFact]
		public void DeletedProjectIsRemovedWithAllItsData()
		{
			using (var context = database.CreateContext())
			{
				var project = context.Projects.First();
				var company = context.Companies.First();
				// Marked deleted first, since AdminDeleteProject is given an entry from
				// GetDeletedProjects.
				project.Deleted = true;
				var floor = new WBSItem { Name = "Floor", Project = project };
				floor.Children.Add(new WBSItem { Name = "Room", Project = project });
				project.WBSItems.Add(floor);
				project.ProjectCompanies.Add(new ProjectCompany { Company = company });
				var photo = new Photo { Headline = "Wall", Project = project, WBSItem = floor, FileDate = DateTime.Today };
				photo.Responsibles.Add(new PhotoResponsible { Company = company });
				context.Photos.Add(photo);
				var drawing = new Drawing { Name = "Ground floor", WBSItem = floor };
				project.Drawings.Add(drawing);
				var version = new DrawingVersion { Drawing = drawing };
				context.Set<DrawingVersion>().Add(version);
				project.Machines.Add(new Machine { Name = "Crane" });
				project.EmailLists.Add(new EmailList { Name = "Site", Items = { new EmailListItem { Name = "Max" } } });
				context.SaveChanges();
				context.Set<QCList>().Add(new QCList { ProjectID = project.ID, QCItems = { new QCItem { WBSItem = floor } } });
				context.SaveChanges();
			}

			using (var manager = new AdminController("admin"))
			{
				// DeleteProjectCommand.
				manager.AdminDeleteProject(manager.GetDeletedProjects().Single());
				// SaveChanges returns true once the project and all its dependents are removed.
				Assert.True(manager.SaveChanges());
			}

			using (var context = database.CreateContext())
			{
				Assert.Empty(context.Projects);
				Assert.Empty(context.WBSItems);
				Assert.Empty(context.Photos);
				Assert.Empty(context.PhotoResponsibles);
				Assert.Empty(context.Set<Drawing>());
				Assert.Empty(context.Set<DrawingVersion>());
				Assert.Empty(context.Machines);
				Assert.Empty(context.EmailListItems);
				Assert.Empty(context.Set<QCList>());
				Assert.Empty(context.QCItems);
				Assert.Empty(context.VisibleProjects);
				Assert.Empty(context.ProjectCompanies);
				// The user whose current project it was, and the company, stay.
				Assert.Null(context.Users.Include(x => x.Project).Single().Project);
				Assert.Single(context.Companies);
			}
		}

		[SkippableFact]
		public void DeletedCompanyIsRemovedWithItsEmployeesAndOthersLoseTheReference()
		{
			using (var context = database.CreateContext())
			{
				var company = new Company { Name = "Gone", Deleted = true };
				context.Set<Department>().Add(new Department { Name = "Site", Company = company });
				var employee = new Employee { LastName = "Gone", Company = company, Deleted = true };
				context.Employees.Add(employee);
				var project = context.Projects.First();
				project.ProjectManager = employee;
				project.ProjectCompanies.Add(new ProjectCompany { Company = company });
				project.ProjectEmployees.Add(new ProjectEmployee { Employee = employee });
				context.Users.First().Employee = employee;
				context.SaveChanges();
			}

			using (var manager = new AdminController("admin"))
			{
				// DeleteCompanyCommand.
				manager.AdminDeleteCompany(manager.GetDeletedCompanies().Single());
				Assert.True(manager.SaveChanges());
			}

			using (var context = database.CreateContext())
			{
				// Only the seeded company and its two employees remain.
				Assert.Equal("Testfirma", context.Companies.Single().Name);
				Assert.Equal(2, context.Employees.Count());
				Assert.Empty(context.Set<Department>());
				Assert.Empty(context.ProjectCompanies);
				Assert.Empty(context.ProjectEmployees);
				// The project and the user stay but lose their reference to the removed employee.
				Assert.Null(context.Projects.Include(x => x.ProjectManager).Single().ProjectManager);
				Assert.Null(context.Users.Include(x => x.Employee).Single().Employee);
			}
		}
	}
}
