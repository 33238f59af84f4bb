/*
 * Tests the monthly performance entries of ProjectsController. xUnit creates a new instance for
 * each test, so each test has its own ClientDatabase, which Dispose removes. AddProject seeds
 * projects straight through a context; controllers opened as "admin" then add months, and each
 * month creates one entry per project. Several tests change a project or read rows through a
 * second controller or context, so an entry's figures are checked against data saved elsewhere. An
 * entry's amount is the project's total times its percent complete, for example 1000 at 40 gives
 * 400.
 */
using System;
using System.Linq;
using CMS.Controllers.Projects;
using CMS.Model;
using Xunit;

namespace CMS.Tests.Controllers.Projects
{
	/// <summary>
	/// The monthly performance as PerformanceViewModel and AcknowledgmentViewModel drive
	/// ProjectsController, then how an entry's figures follow from the month before.
	/// </summary>
	public class PerformanceTests : IDisposable
	{
		/// <summary>
		/// The field initializer runs for each test instance, so no data is shared between tests.
		/// </summary>
		readonly ClientDatabase database = new ClientDatabase();

		public void Dispose() => database.Dispose();

		/// <summary>
		/// Adds a project with the total amount and percent complete given, managed by the
		/// employee with the last name given (Muster is the administrator's employee).
		/// </summary>
		int AddProject(string name, decimal totalAmount, int percentComplete, string manager)
		{
			using var context = database.CreateContext();
			// First throws when no employee has the given last name, so only seeded last names can
			// be passed.
			var project = new Project { Name = name, TotalAmount = totalAmount, PercentComplete = percentComplete, ProjectManager = context.Employees.First(x => x.LastName == manager) };
			context.Projects.Add(project);
			context.SaveChanges();
			return project.ID;
		}

		[SkippableFact]
		public void MonthsAreAddedWithAnEntryPerProjectAndDeleted()
		{
			AddProject("Halle", 1000, 40, "Muster");
			using var manager = new ProjectsController("admin");
			// A null month asks whether a new month may be created, and the administrator may
			// create one.
			Assert.True(manager.CanEditPerformanceMonth(null));
			// A month is stored as its first day, so 2024 and 5 become the 1st of May 2024.
			var month = manager.AddPerformanceMonth(2024, 5);
			Assert.True(manager.SaveChanges());
			Assert.Equal(new DateTime(2024, 5, 1), month.Month);
			Assert.Equal(new[] { month }, manager.GetPerformanceMonths());
			// There is one entry per project, in the same order as GetProjects.
			Assert.Equal(manager.GetProjects().Select(x => x.ID), manager.GetPerformances(month).Select(x => x.ProjectID.Value));

			// Deleting a month also removes its entries, which a fresh context confirms below.
			manager.DeletePerformanceMonth(month);
			Assert.True(manager.SaveChanges());
			Assert.Empty(manager.GetPerformanceMonths());
			using var context = database.CreateContext();
			Assert.Empty(context.Performances);
		}

		[SkippableFact]
		public void EntriesAreDeletedAddedAndUpdatedFromTheEditedProject()
		{
			var id = AddProject("Halle", 1000, 40, "Muster");
			using var manager = new ProjectsController("admin");
			var month = manager.AddPerformanceMonth(2024, 5);
			Assert.True(manager.SaveChanges());
			var entry = manager.GetPerformances(month).Single(x => x.ProjectID == id);
			manager.DeletePerformance(entry);
			Assert.True(manager.SaveChanges());
			Assert.DoesNotContain(manager.GetPerformances(month), x => x.ProjectID == id);

			// Adding the entry again takes the project's current figures: 1000 × 40 / 100 = 400.
			entry = manager.AddPerformance(month, manager.GetProject(id));
			Assert.True(manager.SaveChanges());
			Assert.Equal(400, entry.PerformanceAmount);
			// The project dialog edits and saves through its own controller.
			using (var dialog = new ProjectsController("admin"))
			{
				var project = dialog.GetProject(id);
				project.Name = "Halle Nord";
				project.TotalAmount = 2000;
				Assert.True(dialog.SaveChanges());
			}
			// UpdatePerformance copies the saved name and total into the entry and recomputes the
			// amount, 2000 × 40 / 100 = 800. The percent complete stays at 40.
			manager.UpdatePerformance(entry);
			Assert.Equal("Halle Nord", entry.ProjectName);
			Assert.Equal(2000, entry.TotalAmount);
			Assert.Equal(800, entry.PerformanceAmount);
			Assert.Equal(40, entry.PercentComplete);
		}

		[SkippableFact]
		public void ProjectManagersAreAskedForAcknowledgmentByToDo()
		{
			AddProject("Halle", 1000, 40, "Muster");
			AddProject("Lager", 500, 10, "Test");
			using var manager = new ProjectsController("admin");
			var month = manager.AddPerformanceMonth(2024, 5);
			Assert.True(manager.SaveChanges());
			// The "Lager" entry is verified, so only the unverified "Halle" entry, managed by
			// Muster, should lead to a request.
			manager.GetPerformances(month).Single(x => x.ProjectName == "Lager").Verified = true;
			Assert.True(manager.SaveChanges());

			// No SaveChanges follows, yet the to-do is found through a new context, so the call
			// stores it itself.
			manager.RequestAcknowledgment(new DateTime(2024, 6, 10), "Bitte bis Montag bestätigen", false);

			using var context = database.CreateContext();
			// The module is matched as the string "Acknowledgement", spelled as it is stored, and
			// Include loads the responsible for the check.
			var todo = context.TodoItems.Include("Responsible").Single(x => x.Module == "Acknowledgement");
			Assert.Equal("Muster", todo.Responsible.LastName);
			Assert.Equal("Bitte bis Montag bestätigen", todo.Description);
			Assert.Equal(new DateTime(2024, 6, 10), todo.DueDate);
		}

		[SkippableFact]
		public void ManagersAcknowledgeTheirOwnEntriesOfTheLastMonth()
		{
			AddProject("Halle", 1000, 40, "Muster");
			AddProject("Lager", 500, 10, "Test");
			using (var manager = new ProjectsController("admin"))
			{
				// Two months exist, but acknowledgment works on the later one only.
				manager.AddPerformanceMonth(2024, 4);
				manager.AddPerformanceMonth(2024, 5);
				Assert.True(manager.SaveChanges());
			}

			using (var acknowledgment = new ProjectsController("admin"))
			{
				Assert.True(acknowledgment.CanEditAcknowledgment());
				Assert.Equal(new DateTime(2024, 5, 1), acknowledgment.GetLastPerformanceMonth().Month);
				var mine = acknowledgment.GetMyPerformances();
				// The administrator's employee manages only "Halle", so "Lager" is not among their
				// entries.
				Assert.Equal(new[] { "Halle" }, mine.Select(x => x.ProjectName));
				mine.ForEach(x => x.Verified = true);
				Assert.True(acknowledgment.SaveChanges());
			}

			using var context = database.CreateContext();
			// A fresh context shows that only "Halle" was stored as verified.
			Assert.Equal(new[] { "Halle" }, context.Performances.Where(x => x.Verified).Select(x => x.ProjectName));
		}

		[SkippableFact]
		public void TheTrendAnalysisShowsTheProjectsMonths()
		{
			var id = AddProject("Halle", 1000, 40, "Muster");
			using var manager = new ProjectsController("admin");
			var april = manager.AddPerformanceMonth(2024, 4);
			var may = manager.AddPerformanceMonth(2024, 5);
			Assert.True(manager.SaveChanges());
			var aprilEntry = manager.GetPerformances(april).Single(x => x.ProjectID == id);
			var mayEntry = manager.GetPerformances(may).Single(x => x.ProjectID == id);

			// The trend lists the project's entries of every month, oldest first. The current
			// trend for the April entry holds only April.
			Assert.Equal(new[] { aprilEntry, mayEntry }, manager.GetTrendAnalysisPerformance(aprilEntry));
			Assert.Equal(new[] { aprilEntry }, manager.GetTrendAnalysisCurrentPerformance(aprilEntry));
		}

		[SkippableFact]
		public void AnEntryCarriesThePerformanceOfTheMonthBefore()
		{
			var id = AddProject("Halle", 1000, 40, "Muster");
			using (var manager = new ProjectsController("admin"))
			{
				manager.AddPerformanceMonth(2024, 4);
				Assert.True(manager.SaveChanges());
			}
			using (var context = database.CreateContext())
			{
				// The project's progress is raised outside the controller, after April's entry was
				// stored.
				context.Projects.Single(x => x.ID == id).PercentComplete = 70;
				context.SaveChanges();
			}
			using (var manager = new ProjectsController("admin"))
			{
				var may = manager.AddPerformanceMonth(2024, 5);
				Assert.True(manager.SaveChanges());
				var entry = manager.GetPerformances(may).Single(x => x.ProjectID == id);
				// April's entry gave 1000 × 40 / 100 = 400 at 40 percent. May gives 1000 × 70 /
				// 100 = 700, so the current performance is 700 − 400 = 300, and the remaining
				// amount is 1000 − 700 = 300.
				Assert.Equal(400, entry.LastPerformance);
				Assert.Equal(40, entry.LastPercentComplete);
				Assert.Equal(700, entry.PerformanceAmount);
				Assert.Equal(300, entry.CurrentPerformance);
				Assert.Equal(300, entry.RemainingAmount);
				// Adding a month that exists gives it back with its entries.
				Assert.Same(may, manager.AddPerformanceMonth(2024, 5));
				Assert.False(manager.HasChanges());
			}
		}
	}
}
