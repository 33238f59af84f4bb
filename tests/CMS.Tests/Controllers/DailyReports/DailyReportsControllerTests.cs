/*
 * Tests DailyReportsController on a fresh ClientDatabase with its single test project. AddReport
 * writes a complete report straight through a context. The controller is then used to read it back
 * by day, to refresh it after another context has changed it, and to delete it. Deletion must
 * remove the report's worker, work-item, machine, material and attachment rows but keep its photo.
 * The second test checks the overview's ordering by day, its worker totals and its filter
 * predicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CMS.Controllers.DailyReports;
using CMS.Model;
using Xunit;

namespace CMS.Tests.Controllers.DailyReports
{
	/// <summary>
	/// The daily reports of the test project as DailyReportsViewModel and the overview drive
	/// DailyReportsController.
	/// </summary>
	public class DailyReportsControllerTests : IDisposable
	{
		readonly ClientDatabase database = new ClientDatabase();

		public void Dispose() => database.Dispose();

		/// <summary>
		/// Stores a report as its dialog does: the workers of the company, a work item, a machine
		/// operation, a material delivery, a photo and an attachment.
		/// </summary>
		int AddReport(DateTime day, int craftsmen, bool weatherCausedDelay = false)
		{
			using var context = database.CreateContext();
			// Single asserts that the database holds only the one test project.
			var project = context.Projects.Single();
			var company = context.Companies.First();
			// Every call adds another machine named "Bagger" to the project.
			var machine = new Machine { Name = "Bagger" };
			project.Machines.Add(machine);
			var report = new DailyReport { ProjectID = project.ID, Day = day, WeatherCausedDelay = weatherCausedDelay };
			// TotalWorkers counts the foreman too: 1 + 3 craftsmen gives the 4 checked below.
			report.Workers.Add(new Worker { Company = company, Foremen = 1, Craftsmen = craftsmen });
			report.WorkItems.Add(new WorkItem { Company = company, Description = "Fundamente betoniert" });
			report.MachineOperations.Add(new MachineOperation { Machine = machine });
			report.MaterialDeliveries.Add(new MaterialDelivery { Company = company, Material = "Beton", Quantity = 12, Unit = "m³" });
			report.Photos.Add(new Photo { ProjectID = project.ID, FileName = "Fundament.jpg" });
			report.Attachments.Add(new DailyReportAttachment { FileName = "Lieferschein.pdf" });
			context.DailyReports.Add(report);
			context.SaveChanges();
			// SaveChanges fills in the generated ID that is returned.
			return report.ID;
		}

		[SkippableFact]
		public void ReportsAreAddedEditedAndDeletedWithTheirRows()
		{
			// The admin may edit and print, but not edit as a client.
			using var manager = new DailyReportsController(database.ProjectID, "admin");
			Assert.True(manager.CanEdit());
			Assert.True(manager.CanPrint());
			Assert.False(manager.CanEditAsClient());
			// A null filter returns all reports, and there are none yet.
			Assert.Empty(manager.GetDailyReports(null));
			// The report dialog stores the day picked; the list reads it back by that day.
			AddReport(new DateTime(2024, 5, 6), 3);
			// Asking at 14:30 finds the report stored at midnight of the same day, so the lookup
			// matches by day alone.
			var report = manager.GetDailyReport(new DateTime(2024, 5, 6, 14, 30, 0));
			manager.LoadDailyReportDetails(new List<DailyReport> { report });
			Assert.Equal("Fundamente betoniert", Assert.Single(manager.GetWorkItems(report)).Description);
			Assert.Equal(4, Assert.Single(manager.GetWorkers(report)).TotalWorkers);
			Assert.Null(manager.GetDailyReport(new DateTime(2024, 5, 7)));

			// The dialog edits and saves through its own controller: a worker row goes, another comes.
			using (var context = database.CreateContext())
			{
				// A separate context plays the dialog's controller, so the manager's report object
				// does not see these changes until it is refreshed.
				var stored = context.DailyReports.Single();
				context.Workers.Remove(stored.Workers.Single());
				stored.Workers.Add(new Worker { Company = context.Companies.First(), Helpers = 2 });
				stored.WorkItems.Single().Description = "Wände gemauert";
				stored.Weather = "sonnig";
				context.SaveChanges();
			}
			manager.RefreshDailyReport(report);
			Assert.Equal("sonnig", report.Weather);
			// The new row has only 2 helpers and no foreman, so its total and the report's total
			// are both 2.
			Assert.Equal(2, Assert.Single(manager.GetWorkers(report)).TotalWorkers);
			Assert.Equal(2, report.TotalWorkers);
			Assert.Equal("Wände gemauert", Assert.Single(manager.GetWorkItems(report)).Description);

			manager.DeleteDailyReport(report);
			// DeleteDailyReport only marks the report, and SaveChanges stores the deletion.
			Assert.True(manager.SaveChanges());
			Assert.Empty(manager.GetDailyReports(null));
			// A fresh context shows what is actually stored after the deletion.
			using var check = database.CreateContext();
			Assert.Empty(check.Workers);
			Assert.Empty(check.WorkItems);
			Assert.Empty(check.MachineOperations);
			Assert.Empty(check.MaterialDeliveries);
			Assert.Empty(check.DailyReportAttachments);
			// The photo stays with the project.
			Assert.Equal("Fundament.jpg", check.Photos.Single().FileName);
		}

		[SkippableFact]
		public void TheOverviewGetsTheReportsByDayWithTheirWorkers()
		{
			// The reports are added out of date order, so the assertion below shows that the
			// overview sorts them ascending by day.
			AddReport(new DateTime(2024, 5, 7), 5, true);
			AddReport(new DateTime(2024, 5, 6), 3);
			using var manager = new DailyReportsController(database.ProjectID, "admin");
			var reports = manager.GetDailyReports(null);
			Assert.Equal(new[] { new DateTime(2024, 5, 6), new DateTime(2024, 5, 7) }, reports.Select(x => x.Day));
			// The two reports have 1 + 5 and 1 + 3 workers, which gives 10.
			Assert.Equal(10, reports.Sum(x => x.Workers.Sum(y => y.TotalWorkers)));
			// Only the 7 May report has WeatherCausedDelay set, so the predicate keeps just that
			// one.
			Assert.Equal(new DateTime(2024, 5, 7), Assert.Single(manager.GetDailyReports(x => x.WeatherCausedDelay)).Day);
		}
	}
}
