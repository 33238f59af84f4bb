/*
 * Checks UserController's rules for login, closing sessions and opening modules against a fresh
 * ClientDatabase, with UsersController used to change or reread stored users. Login writes into
 * the static UserSession.Instance and into the current thread's cultures. The first test therefore
 * inspects those directly and restores the cultures afterwards. The other tests prepare users,
 * roles and visible projects through a database context and then ask a new controller, so every
 * answer comes from stored data.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using CMS.Controllers;
using CMS.Controllers.License;
using CMS.Controllers.Users;
using CMS.Tools.Security;
using Xunit;

namespace CMS.Tests.Controllers.Users
{
	/// <summary>
	/// Log in, close a session, change the own password.
	/// </summary>
	public class UserControllerTests : IDisposable
	{
		readonly ClientDatabase database = new ClientDatabase();

		public void Dispose() => database.Dispose();

		[SkippableFact]
		public void LoginChecksThePasswordAndFillsTheSession()
		{
			// SetUserData switches the thread's cultures; both are saved here and restored in the
			// finally block, so later tests run under the cultures they started with.
			CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture;
			using (var context = database.CreateContext())
			{
				// Stored as a hash made by PasswordHelper, the form the login check below accepts
				// for "Geheim1".
				context.Users.Add(new CMS.Model.User { UserName = "tanja", PasswordHash = PasswordHelper.GetPasswordHash("Geheim1") });
				context.SaveChanges();
			}
			try
			{
				using (var controller = new UserController())
				{
					// The check is case-sensitive: "Admin" fails where "admin" passes.
					Assert.False(controller.IsPasswordValid("admin", "Admin"));
					// An unknown user name is rejected whatever the password.
					Assert.False(controller.IsPasswordValid("nobody", "admin"));
					Assert.True(controller.IsPasswordValid("admin", "admin"));
					controller.SetUserData("admin", "admin", "Deutsch");
					Assert.Equal("admin", UserSession.Instance.UserName);
					Assert.True(UserSession.Instance.IsAdmin);
					using (var context = database.CreateContext())
					{
						// admin's current project becomes the only project in the database.
						Assert.Equal(context.Projects.Single().ID, UserSession.Instance.CurrentProjectID);
					}
					// The language name "Deutsch" selects the UI culture "de".
					Assert.Equal("de", Thread.CurrentThread.CurrentUICulture.Name);

					// A wrong password starts no session; a user without an administrator role and
					// without a project has neither in the session.
					controller.SetUserData("tanja", "geheim1", "Deutsch");
					// Lower-case "geheim1" does not match, so admin's session stays in place.
					Assert.Equal("admin", UserSession.Instance.UserName);
					controller.SetUserData("tanja", "Geheim1", "Deutsch");
					Assert.Equal("tanja", UserSession.Instance.UserName);
					Assert.False(UserSession.Instance.IsAdmin);
					Assert.Null(UserSession.Instance.CurrentProjectID);
				}
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
				Thread.CurrentThread.CurrentUICulture = uiCulture;
			}
		}

		[SkippableFact]
		public void ClosingASessionTakesTheUserOfflineAndReleasesTheLicences()
		{
			// The licence controller that releases the licences needs a licence server address;
			// closing a session doesn't call the server.
			database.Connection.LicenseServer = "localhost";
			using (var context = database.CreateContext())
			{
				var admin = context.Users.Single(x => x.UserName == "admin");
				admin.Online = true;
				admin.Session = "client";
				// Marks admin as online, with a session and two licensed modules, so the close can
				// be seen clearing each of them.
				admin.Modules = (int)(LicenseHelper.ModuleFlag.Addresses | LicenseHelper.ModuleFlag.Photos);
				context.SaveChanges();
			}
			using (var users = new UsersController("admin"))
			{
				var user = users.GetUser("admin");
				Assert.True(user.Online);
				using (var controller = new UserController())
				{
					// Nothing is stored until the SaveChanges that follows.
					controller.CloseSession(user.UserName);
					Assert.True(controller.SaveChanges());
				}
				// The users controller loaded admin before the close; RefreshUser rereads it, so
				// the cleared values show.
				users.RefreshUser(user);
				Assert.False(user.Online);
				Assert.Null(user.Session);
				Assert.Equal(0, user.Modules);
			}
		}

		[SkippableFact]
		public void ChangedOwnPasswordIsTheOneTheLoginAccepts()
		{
			using (var controller = new UsersController("admin"))
			{
				// Changes the password of the user the controller was opened for, admin, and
				// stores it with SaveChanges.
				controller.ChangePassword("Neu12345");
				Assert.True(controller.SaveChanges());
			}
			using (var controller = new UserController())
			{
				Assert.True(controller.IsPasswordValid("admin", "Neu12345"));
				// The old password no longer passes.
				Assert.False(controller.IsPasswordValid("admin", "admin"));
			}
		}

		[SkippableFact]
		public void ModulesOpenThroughTheRightsOfTheUsersRoles()
		{
			// database.ProjectID is the project the site role is bound to below.
			int projectID = database.ProjectID, otherID;
			using (var context = database.CreateContext())
			{
				// tanja gets one general role and, in that project only, one project-based role.
				var user = context.Users.Add(new CMS.Model.User { UserName = "tanja" });
				context.Projects.Add(new CMS.Model.Project { Name = "Other site" });
				var acquisition = new CMS.Model.Role { Name = "Acquisition" };
				acquisition.Rights.Add(context.SpecialRights.Single(x => x.Name == "AcquisitionEdit"));
				user.GeneralRoles.Add(acquisition);
				var site = new CMS.Model.Role { Name = "Site", IsProjectBased = true };
				site.Rights.Add(context.SpecialRights.Single(x => x.Name == "DailyReportsEdit"));
				var visible = new CMS.Model.VisibleProject { User = user, ProjectID = projectID };
				visible.Roles.Add(site);
				context.VisibleProjects.Add(visible);
				context.SaveChanges();
				// The other project's ID is read after saving.
				otherID = context.Projects.Single(x => x.Name == "Other site").ID;
			}
			using var controller = new UserController();
			Assert.True(controller.CanOpenModule("tanja", CMS.Model.ModuleType.Acquisition, null));
			// Her general role holds no right for Addresses.
			Assert.False(controller.CanOpenModule("tanja", CMS.Model.ModuleType.Addresses, null));
			// A module without rights of its own is open to all; an administrator opens every one.
			Assert.True(controller.CanOpenModule("tanja", CMS.Model.ModuleType.Emails, null));
			Assert.True(controller.CanOpenModule("admin", CMS.Model.ModuleType.Addresses, null));
			// A project role counts in its project only.
			Assert.True(controller.CanOpenModule("tanja", CMS.Model.ModuleType.DailyReports, projectID));
			// The same role does not apply in the other project, where tanja has no visible
			// project.
			Assert.False(controller.CanOpenModule("tanja", CMS.Model.ModuleType.DailyReports, otherID));
		}
	}
}
