/*
 * Drives UsersController as the user administration would: adding, renaming and deleting users,
 * resetting passwords, assigning general roles, visible projects and project roles, and reading
 * the settings. Later tests check what these assignments grant. They cover printing, photo editing
 * per project through PhotosController, and which projects a region-bound role lets a user see.
 * The helpers AddUser and AddSiteManagerRole set up the user tanja and the project-based role
 * Bauleiter. AddUser saves at once, so callers work with a stored user.
 */
using System;
using System.Linq;
using CMS.Controllers.Photos;
using CMS.Controllers.Users;
using CMS.Model;
using Xunit;

namespace CMS.Tests.Controllers.Users
{
	/// <summary>
	/// The user administration as UsersViewModel drives it, then the rights the roles give.
	/// </summary>
	public class UsersControllerTests : IDisposable
	{
		/// <summary>
		/// A new ClientDatabase per test, disposed by xUnit through Dispose.
		/// </summary>
		readonly ClientDatabase database = new ClientDatabase();

		public void Dispose() => database.Dispose();

		/// <summary>
		/// Adds the user "tanja" as the user dialog does, with the roles given.
		/// </summary>
		User AddUser(UsersController controller, params Role[] roles)
		{
			var user = controller.AddUser();
			user.UserName = "tanja";
			user.FullName = "Tanja Test";
			foreach (var role in roles)
			{
				// Roles go through the controller, which attaches them as general roles whatever
				// their kind.
				controller.AddGeneralRoleToUser(user, role);
			}
			Assert.True(controller.SaveChanges());
			return user;
		}

		/// <summary>
		/// Adds the project-based role "Bauleiter" with the rights given.
		/// </summary>
		void AddSiteManagerRole(params Rights[] rights)
		{
			using (var context = database.CreateContext())
			{
				var role = new Role { Name = "Bauleiter", IsProjectBased = true };
				foreach (var right in rights)
				{
					// The enum value's name is used to find the special right of the same name;
					// Single throws if none matches.
					string name = right.ToString();
					role.Rights.Add(context.SpecialRights.Single(x => x.Name == name));
				}
				context.Roles.Add(role);
				context.SaveChanges();
			}
		}

		[SkippableFact]
		public void AddEditAndDeleteUsers()
		{
			using (var controller = new UsersController("admin"))
			{
				// A user whose dialog is cancelled is deleted before anything is saved.
				controller.DeleteUser(controller.AddUser());
				var user = AddUser(controller);
				// Renaming after the first save checks that a later edit of a stored user is saved
				// as well.
				user.FullName = "Tanja Muster";
				Assert.True(controller.SaveChanges());
				// Gives tanja the only project with the first project role, so she has a visible
				// project to be removed along with her.
				controller.AddRoleToProject(controller.AddProjectToUser(user, controller.GetProjects().Single()), controller.GetProjectRoles().First());
				Assert.True(controller.SaveChanges());
			}
			using (var controller = new UsersController("admin"))
			{
				var users = controller.GetUsers();
				// Users come back with admin first, then tanja.
				Assert.Equal(new[] { "admin", "tanja" }, users.Select(x => x.UserName));
				Assert.Equal("Tanja Muster", users[1].FullName);
				// The admin's employee belongs to the company Testfirma.
				Assert.Equal("Testfirma", controller.GetUser("admin").Employee.Company.Name);

				// The user's visible projects go with the user.
				controller.DeleteUser(users[1]);
				Assert.True(controller.SaveChanges());
				Assert.Equal(new[] { "admin" }, controller.GetUsers().Select(x => x.UserName));
			}
			using (var context = database.CreateContext())
			{
				// Exactly one visible project row must remain once tanja's has gone with her.
				Assert.Single(context.VisibleProjects);
			}
		}

		[SkippableFact]
		public void ResetPasswordIsTheUserName()
		{
			using (var controller = new UsersController("admin"))
			{
				AddUser(controller);
				// The reset takes effect only with SaveChanges; after that, login accepts the user
				// name as the password.
				controller.ResetPassword("tanja");
				Assert.True(controller.SaveChanges());
			}
			using (var controller = new UserController())
			{
				Assert.True(controller.IsPasswordValid("tanja", "tanja"));
			}
		}

		[SkippableFact]
		public void VisibleProjectsAndRolesAreStoredApart()
		{
			AddSiteManagerRole();
			using (var controller = new UsersController("admin"))
			{
				// The database holds exactly one general role and, besides Bauleiter, at least one
				// other project role.
				var generalRole = controller.GetGeneralRoles().Single();
				var siteManager = controller.GetProjectRoles().Single(x => x.Name == "Bauleiter");
				var projectAdmin = controller.GetProjectRoles().First(x => x != siteManager);
				// projectAdmin is attached as a general role although it is a project role. It is
				// then reported by GetProjectRoles(user.ID), not by GetGeneralRoles.
				var user = AddUser(controller, generalRole, projectAdmin);
				var project = controller.GetProjects().Single();
				var visible = controller.AddProjectToUser(user, project);
				// siteManager is bound to the visible project only, so it appears for
				// GetProjectRoles(user.ID, project.ID).
				controller.AddRoleToProject(visible, siteManager);
				Assert.True(controller.SaveChanges());

				visible = controller.GetVisibleProjects(user).Single();
				// The visible project refers to the same instance the controller handed out by
				// GetProjects.
				Assert.Same(project, visible.Project);
				Assert.Equal(new[] { generalRole }, controller.GetGeneralRoles(user.ID));
				Assert.Equal(new[] { projectAdmin }, controller.GetProjectRoles(user.ID));
				Assert.Equal(new[] { siteManager }, controller.GetProjectRoles(user.ID, project.ID));

				controller.RemoveGeneralRoleFromUser(user, generalRole);
				controller.RemoveRoleFromProject(visible, siteManager);
				Assert.True(controller.SaveChanges());
				Assert.Empty(controller.GetGeneralRoles(user.ID));
				Assert.Empty(controller.GetProjectRoles(user.ID, project.ID));

				// The project is removed separately from its roles; afterwards tanja has no
				// visible project left.
				controller.RemoveProjectFromUser(user, project);
				Assert.True(controller.SaveChanges());
				Assert.Empty(controller.GetVisibleProjects(user));
			}
		}

		[SkippableFact]
		public void AboutShowsTheApplicationSettings()
		{
			using (var controller = new UsersController("admin"))
			{
				// Only the version is checked, as text that must not be empty.
				Assert.False(string.IsNullOrEmpty(controller.GetSettings().Version));
			}
		}

		[SkippableFact]
		public void RightsComeFromGeneralRolesAndFromTheRolesOfAVisibleProject()
		{
			int projectID, otherProjectID;
			// Bauleiter grants photo editing and nothing else.
			AddSiteManagerRole(Rights.EditPhotos);
			using (var controller = new UsersController("admin"))
			{
				// admin may print; tanja, who holds no general role, may not.
				Assert.True(controller.CanPrint());
				var user = AddUser(controller);
				var siteManager = controller.GetProjectRoles().Single(x => x.Name == "Bauleiter");
				projectID = controller.GetProjects().Single().ID;
				controller.AddRoleToProject(controller.AddProjectToUser(user, controller.GetProject(projectID)), siteManager);
				Assert.True(controller.SaveChanges());
			}
			using (var context = database.CreateContext())
			{
				// A second project, created after tanja's assignment, in which she has no visible
				// project.
				var other = new Project { Name = "Schule" };
				context.Projects.Add(other);
				context.SaveChanges();
				otherProjectID = other.ID;
			}
			using (var controller = new UsersController("tanja"))
			{
				Assert.False(controller.CanPrint());
			}
			using (var controller = new PhotosController(projectID, "tanja"))
			{
				// Editing comes from the Bauleiter role in this project; the client edit right is
				// not part of that role.
				Assert.True(controller.CanEdit());
				Assert.False(controller.CanEditAsClient());
			}
			using (var controller = new PhotosController(otherProjectID, "tanja"))
			{
				// The project role does not reach a project tanja cannot see.
				Assert.False(controller.CanEdit());
			}
		}

		[SkippableFact]
		public void ViewAllProjectsShowsEveryProjectARegionRoleItsRegionsProjects()
		{
			using (var context = database.CreateContext())
			{
				var region = new Region { NameEN = "Nord" };
				// Brücke lies in the region Nord; Schule has no region.
				context.Projects.Add(new Project { Name = "Brücke", Region = region });
				context.Projects.Add(new Project { Name = "Schule" });
				// The first save gives the region its ID before the role copies it into RegionID.
				context.SaveChanges();
				var role = new Role { Name = "Nord", RegionID = region.ID };
				role.Rights.Add(context.SpecialRights.Single(x => x.Name == nameof(Rights.ViewProjects)));
				context.Roles.Add(role);
				context.SaveChanges();
			}
			using (var controller = new UsersController("admin"))
			{
				// admin sees every project, in this order.
				Assert.Equal(new[] { "Brücke", "Schule", CMS.ResX.Config.TestProject }, controller.GetProjects().Select(x => x.Name));
				// tanja gets only the region role Nord.
				AddUser(controller, controller.GetGeneralRoles().Single(x => x.Name == "Nord"));
			}
			using (var controller = new UsersController("tanja"))
			{
				// The role's ViewProjects right, bound to the region, limits tanja to the region's
				// single project.
				Assert.Equal(new[] { "Brücke" }, controller.GetProjects().Select(x => x.Name));
			}
		}
	}
}
