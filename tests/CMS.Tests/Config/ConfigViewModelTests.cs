/*
 * Tests of the configuration tool's view models against real SQLite databases: saving and checking
 * connections, creating, updating and deleting a database, closing user sessions, sample data,
 * report import, the web.config settings and file cleanup. Most tests build a ClientDatabase,
 * which registers its connection as the current one, and then a ConfigViewModel named after that
 * connection. The connection settings file and FileManagerFactory are process-wide, so the tests
 * that change them restore them at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CMS.Config.ViewModels;
using CMS.Controllers.Configuration;
using CMS.Controllers.Files;
using CMS.DB;
using CMS.Model;
using Xunit;

namespace CMS.Tests.ConfigTool
{
	// Inside the namespace: at the top, CMS.Config (the configuration tool's namespace) would win.
	using Config = CMS.Controllers.Configuration.Definitions.Config;

	public class ConfigViewModelTests
	{
		[SkippableFact]
		public void AddedConnectionIsSavedCheckedAndGetsItsDatabase()
		{
			TestDatabase.SkipUnlessSQLiteLoads();
			var viewModel = new ConfigViewModel(null);
			var connection = viewModel.AddDatabaseConnection();
			// A new temporary file name, so no database exists yet and the check reports
			// DatabaseMissing until CreateDatabase makes it.
			connection.Database = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
			try
			{
				viewModel.SaveConnections();
				Assert.Contains(ConnectionSettingsHelper.Load(), x => x.Name == connection.Name && x.Database == connection.Database);
				Assert.Same(connection, Config.GetCurrentConnection());
				Assert.Equal(ConnectionStatus.DatabaseMissing, viewModel.CheckConnection());
				Assert.True(viewModel.CreateDatabaseCommand.CanExecute(null));

				Assert.True(viewModel.CreateDatabase());

				Assert.Equal(ConnectionStatus.Success, viewModel.CurrentStatus);
				viewModel.RemoveDatabaseConnection(connection);
				viewModel.SaveConnections();
				Assert.DoesNotContain(ConnectionSettingsHelper.Load(), x => x.Name == connection.Name);
			}
			finally
			{
				viewModel.RemoveDatabaseConnection(connection);
				File.Delete(Path.Combine(Globals.SettingsPath, "Connections.xml"));
				DBFactory.Instance.GetSQLHelper(DatabaseType.SQLite).DeleteDB(connection);
			}
		}

		[SkippableFact]
		public void CheckTellsAnOutdatedOrBrokenDatabaseAndUpdateBringsItToTheCurrentVersion()
		{
			using var database = new ClientDatabase();
			var viewModel = new ConfigViewModel(database.Connection.Name);
			Assert.Equal(ConnectionStatus.Success, viewModel.CheckConnection());
			using (var context = database.CreateContext())
			{
				// Setting the stored version back to 2.6.2 makes the check report
				// DatabaseNotUpToDate; the pending updates come in ascending order, 2.6.3 then
				// 2.6.4, and running them stores 2.6.4.
				context.ApplicationSettings.Single().Version = "2.6.2";
				context.SaveChanges();
			}
			Assert.Equal(ConnectionStatus.DatabaseNotUpToDate, viewModel.CheckConnection());
			Assert.Equal(new[] { new Version(2, 6, 3), new Version(2, 6, 4) }, viewModel.GetPendingUpdates().Select(x => x.Version));

			Assert.True(viewModel.UpdateDatabase());

			Assert.Equal(ConnectionStatus.Success, viewModel.CurrentStatus);
			using (var context = database.CreateContext())
			{
				Assert.Equal("2.6.4", context.ApplicationSettings.Single().Version);
			}
			using (var context = database.CreateContext())
			{
				// Without application_settings the structure check fails with WrongStructure
				// rather than DatabaseMissing, and deleting the database then leaves
				// DatabaseMissing.
				context.Database.ExecuteSqlCommand("DROP TABLE application_settings");
			}
			Assert.Equal(ConnectionStatus.WrongStructure, viewModel.CheckConnection());
			Assert.True(viewModel.DeleteDatabase());
			Assert.Equal(ConnectionStatus.DatabaseMissing, viewModel.CurrentStatus);
		}

		[SkippableFact]
		public void SessionsOfUsersStillOnlineAreClosed()
		{
			using var database = new ClientDatabase();
			database.Connection.LicenseServer = "localhost";
			using (var context = database.CreateContext())
			{
				// The database holds a single user, so marking it online gives CloseUserSessions
				// one session to close.
				context.Users.Single().Online = true;
				context.SaveChanges();
			}
			var viewModel = new ConfigViewModel(database.Connection.Name);

			Assert.Equal(1, viewModel.CloseUserSessions());

			using (var context = database.CreateContext())
			{
				Assert.False(context.Users.Single().Online);
			}
		}

		[SkippableFact]
		public void SampleDataAddsCompaniesAndProjectsAndDailyReportsToAProject()
		{
			using var database = new ClientDatabase();
			// Expected counts follow from these numbers: 2 new projects plus the test project give
			// 3 in ProjectList, 3 companies plus the existing one give 4, and 3 daily reports per
			// run give 6 distinct days after two runs.
			var viewModel = new SampleDataViewModel(database.Connection) { Projects = 2, Opportunities = 1, Companies = 3, Employees = 4, ProjectAssignments = 2, DailyReports = 3, Deficiencies = 2 };

			viewModel.AddSampleData();
			viewModel.SelectedProject = viewModel.ProjectList.First();
			viewModel.AddProjectSampleData();

			Assert.Equal(3, viewModel.ProjectList.Count);
			Assert.False(viewModel.ProgressVisible);
			using var context = database.CreateContext();
			Assert.Equal(4, context.Companies.Count());
			Assert.Equal(3, context.DailyReports.Count(x => x.ProjectID == viewModel.SelectedProject.ID));
			// A second run goes on after the last day instead of filling the same days again.
			viewModel.AddProjectSampleData();
			Assert.Equal(6, context.DailyReports.Where(x => x.ProjectID == viewModel.SelectedProject.ID).Select(x => x.Day).Distinct().Count());
		}

		[SkippableFact]
		public void ReportFilesBesideTheProgramAreImportedOnceByModuleAndName()
		{
			using var database = new ClientDatabase();
			var viewModel = new ConfigViewModel(database.Connection.Name);
			// Exactly one report file is expected beside the program, the Addresses report of the
			// Addresses module.
			var report = ConfigViewModel.GetReports().Single().Report;
			Assert.Equal(("Addresses", "Addresses", ReportDataType.Regular), (report.Name, report.Module, report.GetReportDataType()));

			viewModel.ImportReports(ConfigViewModel.GetReports().Select(x => x.Report));
			// A second import of the same reports must not add a row; Single below fails if it
			// did.
			viewModel.ImportReports(ConfigViewModel.GetReports().Select(x => x.Report));

			using var context = database.CreateContext();
			Assert.Contains("<ReportPage", context.Set<Report>().Single().Data);
		}

		[SkippableFact]
		public void WebConfigGetsTheConnection()
		{
			using var database = new ClientDatabase();
			var viewModel = new ConfigViewModel(database.Connection.Name);
			var file = Path.GetTempFileName();
			// An old ConnectionName entry is written first; ToDictionary below throws on a
			// repeated key, so the saved file must replace that entry rather than add a second
			// one.
			File.WriteAllText(file, "<configuration><appSettings><add key=\"ConnectionName\" value=\"old\" /></appSettings></configuration>");

			viewModel.SaveToWebConfig(file);

			var settings = XDocument.Load(file).Root.Element("appSettings").Elements().ToDictionary(x => (string)x.Attribute("key"), x => (string)x.Attribute("value"));
			File.Delete(file);
			Assert.Equal(database.Connection.Name, settings["ConnectionName"]);
			Assert.Equal(database.Connection.Database, settings["ConnectionDatabase"]);
			Assert.Equal("SQLite", settings["DatabaseType"]);
		}

		[SkippableFact]
		public void CleanupDeletesFilesNoEntityNamesAndClearsFileIDsOfMissingFiles()
		{
			using var database = new ClientDatabase();
			var directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
			// The directory file server is set on the connection before the view model and file
			// manager are taken, so uploads land in this directory.
			database.Connection.FileServerType = FileServerType.Directory;
			database.Connection.DirectoryPath = directory;
			var viewModel = new ConfigViewModel(database.Connection.Name);
			var fileManager = FileManagerFactory.Instance.FileManager;
			// Only kept gets an attachment; orphan is a stored file that no entity names.
			var kept = fileManager.Upload(new byte[] { 1 });
			var orphan = fileManager.Upload(new byte[] { 2 });
			using (var context = database.CreateContext())
			{
				var project = context.Projects.Single();
				project.Attachments.Add(new ProjectAttachment { FileName = "kept.txt", FileDate = DateTime.Today, GUID = kept });
				// This attachment names a file ID that was never uploaded.
				project.Attachments.Add(new ProjectAttachment { FileName = "gone.txt", FileDate = DateTime.Today, GUID = Guid.NewGuid() });
				context.SaveChanges();
			}

			using (var context = database.CreateContext())
			{
				var list = ConfigViewModel.GetCleanupList(context, fileManager);
				// The two entries are the unreferenced file and the attachment whose file is
				// missing.
				Assert.Equal(2, list.Count);
				viewModel.CleanupFiles(context, fileManager, list);
			}

			using (var context = database.CreateContext())
			{
				Assert.Equal(new[] { kept.ToString() }, fileManager.GetFileList());
				Assert.Null(context.Projects.Single().Attachments.Single(x => x.FileName == "gone.txt").GUID);
			}
			// The shared factory is reset so later tests do not reuse a file manager pointing at
			// the deleted directory.
			FileManagerFactory.Instance.Reset();
			Directory.Delete(directory, true);
		}
	}
}
