/*
 * Tests ReportsController and the module report controllers on a ClientDatabase and a temporary
 * folder for layout files, both created for each test instance and removed in Dispose. A
 * ReportsController is built around one module's report controller and the user name; it adds,
 * imports, exports, copies, translates and deletes report layouts, and shows or renders them. The
 * Filter class stands in for a filter control of the report window. RecordingReport replaces the
 * FastReport data registration, so the tests can see exactly which items a report controller
 * registers and under which names. The last test runs each module's report controller through
 * Printed and checks the item it would print.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using CMS.Controllers;
using CMS.Controllers.Acquisition;
using CMS.Controllers.Addresses;
using CMS.Controllers.ConcreteReports;
using CMS.Controllers.DailyReports;
using CMS.Controllers.Deficiencies;
using CMS.Controllers.Drawings;
using CMS.Controllers.Meetings;
using CMS.Controllers.Photos;
using CMS.Controllers.Projects;
using CMS.Controllers.QC;
using CMS.Controllers.Reports;
using CMS.Controllers.Todo;
using CMS.Controllers.Users;
using CMS.Model;
using Xunit;
using Dummy = CMS.Controllers.Reports.DTO;

namespace CMS.Tests.Controllers.Reports
{
	/// <summary>
	/// The report layouts as ReportsViewModel and ReportDataViewModel drive ReportsController, the
	/// preview and the PDF, then the rules by which the report filters pass the items.
	/// </summary>
	public class ReportsControllerTests : IDisposable
	{
		/// <summary>
		/// This minimal layout has one page with the title text "Benutzer" and one data band. It is
		/// used as a report's Data and as the content of imported files.
		/// </summary>
		const string Layout = "<Report><ReportPage Name=\"Page1\"><TextObject Name=\"Title\" Text=\"Benutzer\" /><DataBand Name=\"Data1\" /></ReportPage></Report>";

		readonly ClientDatabase database = new ClientDatabase();
		/// <summary>
		/// Each test instance gets its own temporary folder for the .frx files it imports and
		/// exports.
		/// </summary>
		readonly string folder = Directory.CreateTempSubdirectory("cms-reports-").FullName;

		public void Dispose()
		{
			// The folder is deleted with its contents before the database is disposed.
			Directory.Delete(folder, true);
			database.Dispose();
		}

		/// <summary>
		/// A filter control of the report window: it applies to one module and data type.
		/// </summary>
		class Filter : IUserControlFilter
		{
			/// <summary>
			/// The single module and data type this filter applies to, reported through
			/// ModuleDataTypes.
			/// </summary>
			readonly Tuple<ModuleType, ReportDataType> applies;
			readonly Func<object, bool> passes;

			public Filter(ModuleType module, ReportDataType type, Func<object, bool> passes)
			{
				applies = Tuple.Create(module, type);
				this.passes = passes;
			}

			/// <summary>
			/// The item's type is ignored, and the item is passed straight to the delegate.
			/// </summary>
			public bool PassesFilter<T>(T item) => passes(item);

			public IEnumerable<Tuple<ModuleType, ReportDataType>> ModuleDataTypes => new[] { applies };
		}

		/// <summary>
		/// Keeps the data the report controllers register, by name.
		/// </summary>
		class RecordingReport : FastReport.Report
		{
			public Dictionary<string, List<object>> Data { get; } = new Dictionary<string, List<object>>();

			/// <summary>
			/// No base registration happens. Each data source is turned into a list and stored
			/// under its name, and a later call with the same name replaces it.
			/// </summary>
			public override void RegisterData(IEnumerable data, string name) => Data[name] = data.Cast<object>().ToList();
		}

		Report AddUsersList(ReportsController manager)
		{
			var report = manager.AddReport(ModuleType.Users);
			report.Name = "Benutzerliste";
			// The data type is stored as the enum's name string, the same form the filters and
			// Printed use.
			report.ReportDataType = ReportDataType.List.ToString();
			report.Language = "de";
			report.Data = Layout;
			Assert.True(manager.SaveChanges());
			return report;
		}

		/// <summary>
		/// The users as the users module shows them, the user "bauleiter" added.
		/// </summary>
		static List<User> GetUsers(UsersController users)
		{
			// The added user is saved, so GetUsers returns both "admin" and "bauleiter".
			var bauleiter = users.AddUser();
			bauleiter.UserName = "bauleiter";
			Assert.True(users.SaveChanges());
			return users.GetUsers();
		}

		[SkippableFact]
		public void LayoutsAreAddedImportedExportedCopiedAndDeleted()
		{
			// An empty user list is enough, because this test only manages layouts and prints
			// nothing.
			using var manager = new ReportsController(new UsersReportController(new List<User>()), "admin");
			Assert.True(manager.CanEdit());
			var added = manager.AddReport(ModuleType.Users);
			// A new report already has a layout in Data.
			Assert.NotNull(added.Data);
			added.Name = "Benutzerliste";
			Assert.True(manager.SaveChanges());

			// Importing a file of the same name gives the module's report its layout.
			var file = Path.Combine(folder, "Benutzerliste.frx");
			File.WriteAllText(file, Layout);
			// The file name without extension matches the report's name, so importing updates that
			// report's layout and returns the same instance.
			Assert.Same(added, manager.ImportReport(file, ModuleType.Users));
			Assert.Equal(Layout, added.Data);

			var copy = manager.CopyReport(added);
			Assert.True(manager.SaveChanges());
			// The copy gets its own GUID, and both reports are listed for the Users module only.
			Assert.NotEqual(added.GUID, copy.GUID);
			Assert.Equal(new[] { added, copy }, manager.GetReports(ModuleType.Users));
			Assert.Empty(manager.GetReports(ModuleType.Projects));
			var exported = Path.Combine(folder, "Kopie.frx");
			manager.ExportReport(exported, copy);
			// The exported file is named "Kopie", which matches no report, so importing it creates
			// a new report with that name.
			var imported = manager.ImportReport(exported, ModuleType.Users);
			Assert.NotSame(copy, imported);
			manager.DeleteReport(added);
			Assert.True(manager.SaveChanges());

			// A controller with no module report controller is enough to read the stored reports.
			using var check = new ReportsController(null, "admin");
			Assert.Null(check.GetReport(added.ID));
			Assert.Equal(Layout, check.GetReport(imported.ID).Data);
			Assert.Equal("Kopie", check.GetReport(imported.ID).Name);
		}

		[SkippableFact]
		public void TranslationsAreAddedKeptByTheDesignerAndDeleted()
		{
			using var manager = new ReportsController(new UsersReportController(new List<User>()), "admin");
			var report = AddUsersList(manager);
			manager.AddReportLanguage(report, CultureInfo.GetCultureInfo("fr"));
			Assert.True(manager.SaveChanges());
			// With false only the translations are listed; with true the report's own language
			// "de" comes first.
			Assert.Equal(new[] { "fr" }, manager.GetReportLanguages(report, false));
			Assert.Equal(new[] { "de", "fr" }, manager.GetReportLanguages(report, true));
			// The translation starts with the texts of the standard language.
			var text = XDocument.Parse(report.Data).Root.Element("Translation").Element("Text");
			Assert.Equal("Title", (string)text.Attribute("Name"));
			Assert.Equal("Benutzer", (string)text.Attribute("Value"));
			// The translation's texts as EditReportTranslationViewModel edits them.
			manager.SetReportTexts(report, CultureInfo.GetCultureInfo("fr"), new Dictionary<string, string> { ["Title"] = "Utilisateurs" });
			Assert.True(manager.SaveChanges());

			// Saving a report from the designer is expected to keep its translations and their
			// texts.
			manager.EditReport(report, null, null);
			Assert.True(manager.SaveChanges());
			Assert.Equal(new[] { "fr" }, manager.GetReportLanguages(report, false));
			Assert.Equal("Utilisateurs", manager.GetReportTexts(report, CultureInfo.GetCultureInfo("fr"))["Title"]);
			// A null culture gives the texts of the report's standard language.
			Assert.Equal("Benutzer", manager.GetReportTexts(report, null)["Title"]);

			manager.DeleteReportLanguage(report, CultureInfo.GetCultureInfo("fr"));
			Assert.True(manager.SaveChanges());
			using var check = new ReportsController(null, "admin");
			Assert.Empty(check.GetReportLanguages(check.GetReport(report.ID), false));
		}

		[SkippableFact]
		public void PreviewRegistersTheModuleDataThroughItsFilters()
		{
			var seen = new List<string>();
			// The filter records each user name and passes every item. The cast shows that filters
			// receive the report DTOs, not the model users.
			var filter = new Filter(ModuleType.Users, ReportDataType.List, x => { seen.Add(((Dummy.User)x).UserName); return true; });
			using var users = new UsersController("admin");
			using var manager = new ReportsController(new UsersReportController(GetUsers(users), filter), "admin");
			var errors = new List<Exception>();
			// Report errors raise DataError and are collected here, so a failed preview shows up
			// as an entry.
			manager.DataError += (sender, e) => errors.Add(e.ErrorException);
			var report = AddUsersList(manager);
			manager.AddReportLanguage(report, CultureInfo.GetCultureInfo("fr"));

			// The preview in French is expected to run without errors and to pass both users
			// through the filter.
			manager.ShowReport(report, CultureInfo.GetCultureInfo("fr"), null, null);
			Assert.Empty(errors);
			Assert.Equal(new[] { "admin", "bauleiter" }, seen.OrderBy(x => x));
		}

		[SkippableFact]
		public void ProjectReportIsSentAsPDF()
		{
			int projectID;
			using (var context = database.CreateContext())
			{
				projectID = context.Projects.First().ID;
			}
			using var projects = new ProjectsController("admin");
			var project = projects.GetProject(projectID);
			// The report controller gets the projects controller, the current project and the list
			// of projects.
			using var manager = new ReportsController(new ProjectsReportController(projects, project, new List<Project> { project }), "admin");
			var report = manager.AddReport(ModuleType.Projects);
			report.Name = "Projektblatt";
			report.ReportDataType = ReportDataType.Single.ToString();

			// The report is not saved and has no layout of its own, yet the result starts with the
			// "%PDF" header.
			var pdf = manager.GetReportAsPDF(report, null, projectID);
			Assert.StartsWith("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
		}

		[SkippableFact]
		public void FiltersOfTheReportsModuleAndDataTypePassTheItems()
		{
			using var usersController = new UsersController("admin");
			var users = GetUsers(usersController);
			// An unsaved Report is enough, because registering only reads its module and data
			// type.
			var report = new Report { Module = ModuleType.Users.ToString(), ReportDataType = ReportDataType.List.ToString() };
			var onlyAdmin = new Filter(ModuleType.Users, ReportDataType.List, x => ((Dummy.User)x).UserName == "admin");
			// These two filters reject everything, but they apply to another module or another
			// data type, so they must not drop any user.
			var otherModule = new Filter(ModuleType.Projects, ReportDataType.List, x => false);
			var otherType = new Filter(ModuleType.Users, ReportDataType.Single, x => false);

			string[] Registered(params IUserControlFilter[] filters)
			{
				// A new RecordingReport for each call, so the users registered under "User" come
				// only from that call.
				var fastReport = new RecordingReport();
				new UsersReportController(users, filters).RegisterData(report, fastReport);
				return fastReport.Data["User"].Cast<Dummy.User>().Select(x => x.UserName).OrderBy(x => x).ToArray();
			}

			Assert.Equal(new[] { "admin", "bauleiter" }, Registered());
			Assert.Equal(new[] { "admin" }, Registered(onlyAdmin, otherModule, otherType));
			// Each filter that applies must pass the item.
			Assert.Empty(Registered(onlyAdmin, new Filter(ModuleType.Users, ReportDataType.List, x => ((Dummy.User)x).UserName != "admin")));

			// The current item of a single-item report is registered whatever the filters say.
			using var projects = new ProjectsController("admin");
			var project = projects.GetProjects().First();
			var single = new Report { Module = ModuleType.Projects.ToString(), ReportDataType = ReportDataType.Single.ToString() };
			var projectReport = new RecordingReport();
			// The filter rejects every item, and the current project is still expected under
			// "Project".
			new ProjectsReportController(projects, project, new List<Project>(), new Filter(ModuleType.Projects, ReportDataType.Single, x => false)).RegisterData(single, projectReport);
			Assert.Equal(project.Name, projectReport.Data["Project"].Cast<Dummy.Project>().Single().Name);
		}

		/// <summary>
		/// What the report controller registers under the report copy's type name for a report of
		/// the module and data type in German.
		/// </summary>
		static T Printed<T>(ReportControllerBase controller, ModuleType module, ReportDataType type)
		{
			// The report's language is "de", and the registered data is looked up by the DTO's
			// type name, expecting exactly one item.
			var fastReport = new RecordingReport();
			controller.RegisterData(new Report { Module = module.ToString(), ReportDataType = type.ToString(), Language = "de" }, fastReport);
			return fastReport.Data[typeof(T).Name].Cast<T>().Single();
		}

		[SkippableFact]
		public void EachModulePrintsItsCurrentItem()
		{
			int projectID, reportID, opportunityID, listID, placementID, causedID;
			using (var context = database.CreateContext())
			{
				projectID = context.Projects.First().ID;
				var company = context.Companies.First(x => x.Name == "Testfirma");
				var report = new DailyReport { ProjectID = projectID, Day = new DateTime(2026, 5, 4) };
				report.Workers.Add(new Worker { Company = company, Foremen = 2 });
				context.DailyReports.Add(report);
				var opportunity = new Opportunity { Name = "Schule" };
				opportunity.Items.Add(new OpportunityItem { Date = new DateTime(2026, 3, 2), Description = "Begehung" });
				context.Opportunities.Add(opportunity);
				var list = new QCList { ProjectID = projectID, Name = "Bewehrung" };
				list.QCItems.Add(new QCItem { Check = "Betondeckung", CheckOK = true });
				context.Set<QCList>().Add(list);
				var placement = new ConcretePlacement { ProjectID = projectID, ConstructionElement = "Decke über EG" };
				context.ConcretePlacements.Add(placement);
				// Only this deficiency has the causer "Testfirma". The second one, without a
				// causer, must stay out of the serial letter.
				var caused = new Deficiency { ProjectID = projectID, Description = "Riss in der Wand" };
				caused.Causers.Add(new DeficiencyCauser { Company = company });
				context.Deficiencies.Add(caused);
				context.Deficiencies.Add(new Deficiency { ProjectID = projectID, Description = "Fenster undicht" });
				context.SaveChanges();
				(reportID, opportunityID, listID, placementID, causedID) = (report.ID, opportunity.ID, list.ID, placement.ID, caused.ID);
			}

			using (var addresses = new AddressesController("admin"))
			{
				var company = addresses.GetCompanies().First(x => x.Name == "Testfirma");
				// The company details are expected to include the company's employees.
				Assert.NotEmpty(Printed<Dummy.Company>(new AddressesReportController(addresses, company, null), ModuleType.Addresses, ReportDataType.CompanyDetails).Employees);
			}
			using (var daily = new DailyReportsController(projectID, "admin"))
			{
				// The daily report is found by its day. Its date is printed in the German
				// day.month.year form.
				var printed = Printed<Dummy.DailyReport>(new DailyReportsReportController(daily, daily.GetDailyReport(new DateTime(2026, 5, 4)), null), ModuleType.DailyReports, ReportDataType.Details);
				Assert.Equal("04.05.2026", printed.Date);
				Assert.Equal(2, printed.Workers.Single().Foremen);
			}
			using (var acquisition = new AcquisitionController("admin"))
			{
				var printed = Printed<Dummy.Opportunity>(new AcquisitionReportController(acquisition, acquisition.GetOpportunity(opportunityID), null), ModuleType.Acquisition, ReportDataType.OPPORTUNITY);
				Assert.Equal("Begehung", printed.Items.Single().Description);
			}
			using (var meetings = new MeetingsController(projectID, "admin"))
			{
				var meeting = meetings.AddMeeting(meetings.AddMeetingType("Baubesprechung"));
				var item = meetings.AddMeetingItem(meetings.AddTopic(meeting, "Termine"));
				item.Headline = "Rohbau";
				Assert.True(meetings.SaveChanges());
				// The meeting and its item are saved first; the item list passed in is what gets
				// printed under the meeting.
				var printed = Printed<Dummy.Meeting>(new MeetingsReportController(meetings, meeting, new List<MeetingItemBase> { item }), ModuleType.Meetings, ReportDataType.Single);
				Assert.Equal("Rohbau", printed.Items.Single().Headline);
			}
			using (var todo = new TodoController("admin"))
			{
				var item = todo.AddTodoItem(projectID);
				item.Description = "Pläne prüfen";
				Assert.True(todo.SaveChanges());
				Assert.Equal("Pläne prüfen", Printed<Dummy.TodoItem>(new TodoReportController(todo, item, null), ModuleType.Todo, ReportDataType.Single).Description);
			}
			using (var qc = new QCController(projectID, "admin"))
			{
				var list = qc.GetQCList(listID);
				var printed = Printed<Dummy.QCList>(new QCReportController(qc, list, qc.GetQCItems(list)), ModuleType.QC, ReportDataType.Single);
				Assert.True(printed.Items.Single().CheckOK);
			}
			using (var concrete = new ConcreteReportsController(projectID, "admin"))
			{
				var placement = concrete.GetConcretePlacement(placementID);
				var controller = new ConcreteReportsReportController(concrete, placement, null, new List<ConcreteDeliverySlip>(), new List<ConcreteTest>());
				Assert.Equal("Decke über EG", Printed<Dummy.ConcretePlacement>(controller, ModuleType.ConcreteReports, ReportDataType.Single).ConstructionElement);
			}
			using (var drawings = new DrawingsController(projectID, "admin"))
			{
				var drawing = drawings.AddDrawing();
				drawing.Number = "A-101";
				drawings.AddDrawingVersion(drawing);
				var sending = drawings.AddOutgoingSendingItem();
				drawings.AddSendingDrawing(sending, drawing.CurrentVersion);
				Assert.True(drawings.SaveChanges());
				var project = drawings.GetProject(projectID);
				// The first version of a new drawing has the index "0".
				Assert.Equal("0", Printed<Dummy.Drawing>(new DrawingsReportController(project, drawings, drawing, null), ModuleType.Drawings, ReportDataType.Single).Index);
				var sendingReports = new SendingItemsReportController(drawings, sending);
				Assert.Equal("A-101", Printed<Dummy.SendingItem>(sendingReports, ModuleType.Drawings, ReportDataType.Single).Drawings.Single().Number);
				// The report e-mailed with a sending is a user-defined one, filled with the sending.
				Assert.Contains(ReportDataType.UserDefinedEmail, sendingReports.ReportTypes);
				// A user-defined e-mail report registers the sending with its drawings, the same
				// as a single report does.
				Assert.Equal("A-101", Printed<Dummy.SendingItem>(sendingReports, ModuleType.Drawings, ReportDataType.UserDefinedEmail).Drawings.Single().Number);
			}
			using (var deficiencies = new DeficienciesController(projectID, "admin"))
			{
				var all = deficiencies.GetDeficiencies();
				var causer = deficiencies.GetCompanies().First(x => x.Name == "Testfirma");
				var current = all.Single(x => x.ID == causedID);
				// The causer is printed as the causing company's name.
				Assert.Equal("Testfirma", Printed<Dummy.Deficiency>(new DeficienciesReportController(deficiencies, current, causer, all), ModuleType.Deficiencies, ReportDataType.Single).Causer);
				// A serial letter to a causer holds the deficiencies it caused.
				var letter = new ProjectLetter { Name = "Mängelanzeige" };
				var fastReport = new RecordingReport();
				// The serial letter registers the letter and, under "Deficiency", only the
				// deficiencies caused by that company.
				new DeficienciesLetterReportController(deficiencies, all, causer, letter).RegisterData(new Report { Module = "Deficiencies", ReportDataType = "SerialLetter" }, fastReport);
				Assert.Equal("Mängelanzeige", fastReport.Data["ProjectLetter"].Cast<Dummy.ProjectLetter>().Single().Name);
				Assert.Equal("Riss in der Wand", fastReport.Data["Deficiency"].Cast<Dummy.Deficiency>().Single().Description);
			}
			using (var photos = new PhotosController(projectID, "admin"))
			{
				var photo = photos.AddPhoto();
				photo.Headline = "Baugrube";
				Assert.True(photos.SaveChanges());
				// The photo is saved before printing, and it is handed over wrapped in a
				// PhotoModel.
				Assert.Equal("Baugrube", Printed<Dummy.Photo>(new PhotosReportController(photos, new PhotoModel(photo, false), null), ModuleType.Photos, ReportDataType.Single).Headline);
			}
		}
	}
}
