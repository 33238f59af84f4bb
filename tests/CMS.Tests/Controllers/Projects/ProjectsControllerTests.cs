/*
 * Tests ProjectsController, and ProjectOptionsController for the WBS tree, on a ClientDatabase
 * created for each test instance and removed by Dispose. Most tests act as the view models do:
 * they add, edit or remove through one controller, call SaveChanges, and read the result back
 * through another controller or a plain context. AddRegionalProjects seeds two regions with a
 * project each and a user "north" whose only role is tied to North. The rights tests then compare
 * what that user and the administrator may see and edit. The last tests check what deleting a
 * project, a contract or a project company leaves in the stored rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CMS.Controllers.Projects;
using CMS.Model;
using Xunit;

namespace CMS.Tests.Controllers.Projects
{
	/// <summary>
	/// The projects module as its view models drive ProjectsController, then the rules of rights
	/// by region, the recycle bin and deleting contracts and assignments.
	/// </summary>
	public class ProjectsControllerTests : IDisposable
	{
		/// <summary>
		/// Each test gets its own database, because xUnit creates a new instance for every test.
		/// </summary>
		readonly ClientDatabase database = new ClientDatabase();

		public void Dispose() => database.Dispose();

		/// <summary>
		/// Adds the regions North and South, a project in each, and a user "north" whose role
		/// belongs to North and grants the rights given; the projects' IDs are returned.
		/// </summary>
		(int north, int south) AddRegionalProjects(params Rights[] northRights)
		{
			using var context = database.CreateContext();
			var north = new Region { NameEN = "North" };
			var south = new Region { NameEN = "South" };
			context.Regions.Add(north);
			context.Regions.Add(south);
			// The regions are saved first, so their IDs exist for the role and the projects that
			// refer to them.
			context.SaveChanges();
			// Rights are matched by their enum names against the Name of the SpecialRights rows; a
			// name with no row grants nothing.
			var names = northRights.Select(x => x.ToString()).ToList();
			var role = new Role { Name = "North", RegionID = north.ID };
			context.SpecialRights.Where(x => names.Contains(x.Name)).ToList().ForEach(role.Rights.Add);
			// The user's employee is simply the first employee, and the user has only the North
			// role.
			var user = new User { UserName = "north", Employee = context.Employees.First() };
			user.GeneralRoles.Add(role);
			context.Users.Add(user);
			var northProject = new Project { Name = "Nordbrücke", RegionID = north.ID };
			var southProject = new Project { Name = "Südhafen", RegionID = south.ID };
			context.Projects.Add(northProject);
			context.Projects.Add(southProject);
			context.SaveChanges();
			return (northProject.ID, southProject.ID);
		}

		[SkippableFact]
		public void ProjectsAreAddedCopiedEditedArchivedAndDeleted()
		{
			using var manager = new ProjectsController("admin");
			// The project is saved at once, so it has an ID for the dialog controller to load.
			var project = manager.AddProject();
			Assert.True(manager.SaveChanges());
			// The project dialog edits and saves through its own controller.
			using (var dialog = new ProjectsController("admin"))
			{
				var edited = dialog.GetProject(project.ID);
				edited.Name = "Neubau Halle";
				dialog.AddEmployeeToProject(dialog.GetEmployees().First(), edited);
				Assert.True(dialog.SaveChanges());
			}
			// The manager still tracks its own instance. After RefreshProject and
			// LoadProjectDetails, the name saved by the dialog is expected on it.
			manager.RefreshProject(project);
			manager.LoadProjectDetails(new List<Project> { project });
			Assert.Equal("Neubau Halle", project.Name);
			Assert.Contains(project.ID, manager.GetProjects(false).Select(x => x.ID));

			int copyID;
			using (var copier = new ProjectsController("admin"))
			{
				var source = copier.GetProject(project.ID);
				// Details are loaded before copying. The copy is then expected to carry the name
				// and the one employee added by the dialog.
				copier.LoadProjectDetails(new List<Project> { source });
				var copy = copier.CopyProject(source);
				Assert.True(copier.SaveChanges());
				copyID = copy.ID;
			}
			var shown = manager.GetProject(copyID);
			Assert.Equal("Neubau Halle", shown.Name);
			Assert.Single(shown.ProjectEmployees);

			// Selected projects are filtered by CanEditItem, as before archiving; the
			// administrator may edit both.
			var selected = new List<Project> { project, shown }.Where(x => manager.CanEditItem(x.ID)).ToList();
			Assert.Equal(2, selected.Count);
			// Archiving only sets InArchive. GetProjects(false) then leaves the project out, and
			// GetProjects(true) still lists it.
			selected.ForEach(x => x.InArchive = true);
			Assert.True(manager.SaveChanges());
			Assert.DoesNotContain(project.ID, manager.GetProjects(false).Select(x => x.ID));
			Assert.Contains(project.ID, manager.GetProjects(true).Select(x => x.ID));

			// A project deleted with a reason is left out even of the list that includes archived
			// projects.
			manager.DeleteProject(shown, "Doppelt");
			Assert.True(manager.SaveChanges());
			Assert.DoesNotContain(shown.ID, manager.GetProjects(true).Select(x => x.ID));
		}

		[SkippableFact]
		public void TheWBSTreeIsCopiedOnceAndNotDeletedIntoItsOwnBranch()
		{
			int sourceID, targetID;
			using (var context = database.CreateContext())
			{
				var source = new Project { Name = "Schule" };
				var target = new Project { Name = "Turnhalle" };
				context.Projects.Add(source);
				context.Projects.Add(target);
				context.SaveChanges();
				(sourceID, targetID) = (source.ID, target.ID);
			}
			// ProjectOptionsController is bound to one project, so the source tree is built
			// through its own controller.
			using (var options = new ProjectOptionsController(sourceID, "admin"))
			{
				// "Room" is added as a child of the "Floor" item returned by the inner call.
				options.AddWBSItem(options.AddWBSItem("Floor"), "Room");
				Assert.True(options.SaveChanges());
			}
			using var manager = new ProjectOptionsController(targetID, "admin");
			var errors = new List<Exception>();
			// Errors are collected from the DataError event, so a failure can be counted after the
			// call without a throw.
			manager.DataError += (sender, e) => errors.Add(e.ErrorException);

			// The first flag copies the WBS tree, which is what the assertions below expect.
			manager.CopyOptionsFromProject(sourceID, true, false, false);
			Assert.True(manager.SaveChanges());
			var floor = Assert.Single(manager.GetWBSItems());
			var room = Assert.Single(floor.Children);
			// GetWBSItems lists only top-level items, while GetAllWBSItems lists every item: here
			// 1 and 2.
			Assert.Equal(2, manager.GetAllWBSItems().Count);

			// The arguments ask to put "Floor" into its own child. This is expected to raise
			// exactly one DataError and leave both items as they were.
			manager.DeleteWBSItem(floor, room);
			Assert.True(manager.SaveChanges());
			Assert.Single(errors);
			Assert.Equal(new[] { "Floor", "Room" }, manager.GetAllWBSItems().Select(x => x.Name));
		}

		[SkippableFact]
		public void FrameworkContractsAreAddedAndDeleted()
		{
			using var manager = new ProjectsController("admin");
			// With a null region, CanEdit asks about data without a region, which the
			// administrator may edit.
			Assert.True(manager.CanEdit(null));
			var contract = manager.AddContract();
			contract.Name = "Rahmenvertrag Straßenbau";
			contract.IsFrameContract = true;
			Assert.True(manager.SaveChanges());
			Assert.Equal(new[] { contract }, manager.GetContracts());

			manager.DeleteContract(contract);
			Assert.True(manager.SaveChanges());
			Assert.Empty(manager.GetContracts());
		}

		[SkippableFact]
		public void CompaniesEmployeesAndSubcontractsAreAssigned()
		{
			using var manager = new ProjectsController("admin");
			var project = manager.AddProject();
			Assert.True(manager.SaveChanges());
			Assert.True(manager.CanEditItem(project.ID));
			var company = manager.GetCompanies().First();
			// AddCompanyToProject returns the link row. Subcontracts are then added to that row,
			// not to the company.
			var projectCompany = manager.AddCompanyToProject(company, project);
			var employee = manager.GetEmployees().First(x => x.LastName == "Test");
			manager.AddEmployeeToProject(employee, project);
			Assert.True(manager.SaveChanges());
			Assert.Equal(new[] { projectCompany }, manager.GetProjectCompanies(project));
			// The employee added to the project is expected as the only one listed for that
			// company and project.
			var projectEmployee = Assert.Single(manager.GetProjectEmployees(company, project));
			Assert.Equal(employee, projectEmployee.Employee);
			var subcontract = manager.AddSubcontract(projectCompany);
			Assert.True(manager.SaveChanges());

			// The subcontract, the employee and the company are all removed and then saved in one
			// go.
			manager.RemoveSubcontract(subcontract);
			manager.RemoveEmployeeFromProject(projectEmployee);
			manager.RemoveCompanyFromProject(projectCompany);
			Assert.True(manager.SaveChanges());
			Assert.Empty(manager.GetProjectCompanies(project));
			Assert.Empty(manager.GetProjectEmployees(company, project));
		}

		[SkippableFact]
		public void ModificationsCurrenciesEvaluationsAndExecutingCompaniesAreKept()
		{
			using var manager = new ProjectsController("admin");
			var project = manager.AddProject();
			var company = manager.GetCompanies().First();
			// The project is not saved yet; its currency, modification and companies are all
			// stored by the single save below.
			var currency = manager.AddProjectCurrency(project);
			currency.Name = "CHF";
			var modification = manager.AddModification(project);
			modification.Name = "Zusatzfundament";
			modification.Amount = 12000;
			manager.AddCompanyToProject(company, project);
			manager.AddExecutingCompany(company, project);
			Assert.True(manager.SaveChanges());
			// The evaluation is set on the stored link after the first save and saved separately.
			manager.GetProjectCompanies(project).Single().Evaluation = 2;
			Assert.True(manager.SaveChanges());

			// A second controller reads every value back from the database.
			using (var other = new ProjectsController("admin"))
			{
				var stored = other.GetProject(project.ID);
				Assert.Equal("CHF", other.GetProjectCurrencies(stored).Single().Name);
				Assert.Equal(12000, other.GetModifications(stored).Single().Amount);
				Assert.Equal(2, other.GetProjectCompanies(stored).Single().Evaluation);
				Assert.Equal(new[] { company.ID }, other.GetExecutingCompanies(stored).Select(x => x.ID));
			}

			manager.DeleteProjectCurrency(currency);
			manager.DeleteModification(modification);
			manager.DeleteExecutingCompany(company, project);
			Assert.True(manager.SaveChanges());
			Assert.Empty(manager.GetProjectCurrencies(project));
			Assert.Empty(manager.GetModifications(project));
			Assert.Empty(manager.GetExecutingCompanies(project));
		}

		[SkippableFact]
		public void TheOverviewShowsTheProjectsOfTheRegionsAllowed()
		{
			// The user "north" may view all projects and show the overview, but only within North.
			var (_, south) = AddRegionalProjects(Rights.ViewAllProjects, Rights.ShowProjectOverview);
			using var manager = new ProjectsController("north");
			var overview = manager.GetProjects().Where(x => manager.CanShowOverview(x.Region)).Select(x => x.ID);
			// A project without a region is open to any region.
			Assert.Equal(manager.GetProjects().Where(x => x.ID != south).Select(x => x.ID), overview);
		}

		[SkippableFact]
		public void RightsWithARegionHoldForThatRegionOnlyUnlessTheRoleHasNone()
		{
			// Here the North role grants viewing and editing only.
			var (north, south) = AddRegionalProjects(Rights.ViewProjects, Rights.EditProjects);
			using var admin = new ProjectsController("admin");
			using var manager = new ProjectsController("north");
			var northRegion = admin.GetProject(north).Region;
			var southRegion = admin.GetProject(south).Region;

			// Without the right to view all projects, only the North project is listed.
			Assert.Equal(new[] { north }, manager.GetProjects().Select(x => x.ID));
			Assert.True(manager.CanEdit(northRegion));
			Assert.False(manager.CanEdit(southRegion));
			// Data without a region can be edited even by a role that is bound to a region.
			Assert.True(manager.CanEdit(null));
			Assert.True(manager.CanEditItem(north));
			Assert.False(manager.CanEditItem(south));
			// Copying needs a right the role lacks, so CanCopy is false.
			Assert.False(manager.CanCopy());
			// The administrator's role has no region, so it holds everywhere.
			Assert.True(admin.CanEdit(southRegion));
		}

		[SkippableFact]
		public void ADeletedProjectKeepsItsReasonAndADiscardedOneIsGone()
		{
			using var manager = new ProjectsController("admin");
			var deleted = manager.AddProject();
			var discarded = manager.AddProject();
			Assert.True(manager.SaveChanges());

			// DeleteProject keeps the row, marked as deleted with its reason. AdminDeleteProject
			// removes the row, as the context check below shows.
			manager.DeleteProject(deleted, "Auftrag storniert");
			manager.AdminDeleteProject(discarded);
			Assert.True(manager.SaveChanges());

			// GetProject gives null for a project marked as deleted.
			Assert.Null(manager.GetProject(deleted.ID));
			using var context = database.CreateContext();
			var stored = context.Projects.Single(x => x.ID == deleted.ID);
			Assert.True(stored.Deleted);
			Assert.Equal("Auftrag storniert", stored.DeletionReason);
			Assert.False(context.Projects.Any(x => x.ID == discarded.ID));
		}

		[SkippableFact]
		public void DeletingAContractOrACompanyTakesWhatDependsOnIt()
		{
			using var manager = new ProjectsController("admin");
			var project = manager.GetProjects().First();
			var contract = manager.AddContract();
			// The contract is attached to a seeded project and saved, so deleting it must clear
			// that reference.
			project.Contract = contract;
			var projectCompany = manager.AddCompanyToProject(manager.GetCompanies().First(), project);
			manager.AddSubcontract(projectCompany);
			Assert.True(manager.SaveChanges());

			// Both deletions are saved together. The project loses its contract, and the project
			// company takes its subcontracts with it.
			manager.DeleteContract(contract);
			manager.RemoveCompanyFromProject(projectCompany);
			Assert.True(manager.SaveChanges());

			using var context = database.CreateContext();
			Assert.Null(context.Projects.Single(x => x.ID == project.ID).Contract);
			Assert.False(context.Subcontracts.Any(x => x.ProjectCompany.ID == projectCompany.ID));
			Assert.False(context.ProjectCompanies.Any(x => x.ID == projectCompany.ID));
		}
	}
}
