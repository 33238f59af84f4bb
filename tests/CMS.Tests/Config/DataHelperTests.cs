/*
 * Tests a freshly set-up client database and its removal. The first test reads the seeded admin
 * user, its roles, the module and special-right rows, the visible project, the stored version and
 * the statuses. It also checks that a controller opened by user name sees the same project. The
 * second test checks that DataHelper.DeleteDatabase removes the database file and that
 * ConnectionManager no longer finds it. Both tests skip when SQLite cannot load.
 */
using System;
using System.IO;
using System.Linq;
using CMS.Config.Helpers;
using CMS.Config.Updates;
using CMS.Controllers;
using CMS.Controllers.Configuration;
using CMS.Model;
using CMS.Tools.Security;
using Xunit;

namespace CMS.Tests.ConfigTool
{
	public class DataHelperTests
	{
		[SkippableFact]
		public void CreateDatabaseMakesAdminWithPasswordAdminAndTheTestProject()
		{
			// This skips rather than fails where the SQLite provider cannot be loaded, so it has
			// to run before the database is built.
			TestDatabase.SkipUnlessSQLiteLoads();
			using var database = new ClientDatabase();
			using var context = database.CreateContext();
			var admin = context.Users.Single(x => x.UserName == "admin");
			// Comparing with a fresh hash only works because GetPasswordHash returns the same
			// value for the same input.
			Assert.Equal(PasswordHelper.GetPasswordHash("admin"), admin.PasswordHash);
			Assert.Equal("Testfirma", admin.Employee.Company.Name);
			// Rights of project-based modules go to the project-based roles only.
			Assert.Contains(admin.GeneralRoles, x => x.IsAdmin && x.Rights.Any(r => r.Name == nameof(Rights.ViewAllProjects)) && x.Rights.All(r => r.Name != nameof(Rights.ConcreteAdd)));
			Assert.Contains(admin.GeneralRoles, x => x.IsProjectBased && x.Rights.Any(r => r.Name == nameof(Rights.ConcreteAdd)));
			// Both counts must match the enum sizes, so a new ModuleType or Rights member without
			// a seeded row makes this fail.
			Assert.Equal(Enum.GetValues(typeof(ModuleType)).Length, context.Modules.Count());
			Assert.Equal(Enum.GetValues(typeof(Rights)).Length, context.SpecialRights.Count());
			var visible = admin.VisibleProjects.Single();
			Assert.Equal(admin.Project, visible.Project);
			Assert.True(visible.Roles.Single().IsProjectBased);
			// The controllers work on it as the current connection.
			using var controller = new GeneralController("admin");
			Assert.Equal(visible.Project.Name, controller.GetProjects().Single().Name);
			// The version is stored with three parts, such as 2.6.4, which is why the comparison
			// uses ToString(3).
			Assert.Equal(UpdateFactory.Instance.CurrentVersion.ToString(3), context.ApplicationSettings.Single().Version);
			Assert.True(context.DeficiencyStatuses.Single(x => x.NameEN == "Finished").DeficiencyClosed);
		}

		[SkippableFact]
		public void DeleteDatabaseDropsIt()
		{
			TestDatabase.SkipUnlessSQLiteLoads();
			using var database = new ClientDatabase();

			Assert.True(new DataHelper().DeleteDatabase(database.Connection));

			// For this connection, Database holds the path of the SQLite file.
			Assert.False(File.Exists(database.Connection.Database));
			Assert.False(new ConnectionManager(database.Connection).CheckIfDBExists());
		}
	}
}
