/*
 * Tests the daily report dialogs on a new database, with the administrator logged in and the
 * session's current project set. DailyReportViewModel and MachinesViewModel take no project
 * argument and work on that project. The tests cover saving a report with its rows, numbering
 * reports by day, a row dropped before saving, and deleting a machine that operations still refer
 * to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CMS.Controllers;
using CMS.Controllers.DailyReports;
using CMS.Controllers.Users;
using CMS.Model;
using CMS.ViewModels.DailyReports;
using Xunit;

namespace CMS.Tests.ViewModels.DailyReports
{
	/// <summary>
	/// The daily report's dialogs through their view models, as DailyReportsViewModel opens them
	/// for the current project of the logged-in user.
	/// </summary>
	public sealed class DailyReportViewModelTests : IDisposable
	{
		readonly ClientDatabase database = new ClientDatabase();

		public DailyReportViewModelTests()
		{
			using var controller = new UserController();
			controller.SetUserData("admin", "admin", null);
			// The view models built below have no project argument and read the project from the
			// session.
			UserSession.Instance.CurrentProjectID = database.ProjectID;
		}

		public void Dispose() => database.Dispose();

		[SkippableFact]
		public void AReportIsSavedWithItsRowsAndNumberedByDay()
		{
			int id;
			var saved = new List<int>();
			// The new report is for 7 May and is saved before any other report exists.
			using (var vm = new DailyReportViewModel(new DateTime(2024, 5, 7)))
			{
				// The rows as their dialogs add them to the report.
				vm.CurrentDailyReport.Workers.Add(new Worker { Craftsmen = 3 });
				vm.CurrentDailyReport.Distortions.Add(new Distortion { Description = "Kran ausgefallen" });
				vm.CurrentDailyReport.Instructions.Add(new Instruction { InstructedBy = "Bauherr", Description = "Fenster tauschen" });
				vm.CurrentDailyReport.Meetings.Add(new DailyReportMeeting { Header = "Baubesprechung" });
				vm.ItemSaved += (sender, e) => saved.Add(e.Item);
				vm.SaveChanges();
				id = vm.CurrentDailyReport.ID;
			}
			// The dialog reports exactly one saved item, and it is the report's own ID.
			Assert.Equal(id, Assert.Single(saved));

			// A report of an earlier day comes first and moves the later one up.
			int earlier;
			// A report for 6 May is saved second but falls on the earlier day.
			using (var vm = new DailyReportViewModel(new DateTime(2024, 5, 6)))
			{
				vm.SaveChanges();
				earlier = vm.CurrentDailyReport.ID;
			}

			using (var vm = new DailyReportViewModel(id, new List<int> { earlier, id }))
			{
				// The 7 May report is now number 2, because the 6 May report was numbered 1, even
				// though it was saved after it.
				Assert.Equal(2, vm.CurrentDailyReport.Number);
				// Three craftsmen are the only workers entered, so the row's total is 3.
				Assert.Equal(3, Assert.Single(vm.Workers).TotalWorkers);
				Assert.Equal("Kran ausgefallen", Assert.Single(vm.Distortions).Description);
				Assert.Equal("Bauherr", Assert.Single(vm.Instructions).InstructedBy);
				Assert.Equal("Baubesprechung", Assert.Single(vm.Meetings).Header);
				Assert.False(vm.GotoNextCommand.CanExecute(null));
				// Going back reaches the 6 May report, the first in the list, so only Next stays
				// enabled.
				vm.GotoPreviousCommand.Execute(null);
				Assert.Equal(1, vm.CurrentDailyReport.Number);
				Assert.False(vm.GotoPreviousCommand.CanExecute(null));
				Assert.True(vm.GotoNextCommand.CanExecute(null));
			}
		}

		[SkippableFact]
		public void ARowWhoseDialogIsCancelledIsNotSaved()
		{
			using var manager = new DailyReportsController(database.ProjectID, "admin");
			var report = manager.AddDailyReport(new DateTime(2024, 5, 6));
			// A distortion that is added and deleted before saving, as a cancelled dialog leaves
			// it, never reaches the database.
			manager.DeleteDistortion(manager.AddDistortion(report));
			manager.AddInstruction(report).Description = "Fenster tauschen";
			Assert.True(manager.SaveChanges());
			using var context = database.CreateContext();
			Assert.Empty(context.Distortions);
			Assert.Equal("Fenster tauschen", context.Instructions.Single().Description);
		}

		[SkippableFact]
		public void ADeletedMachineLeavesItsOperationsWithoutMachine()
		{
			using (var context = database.CreateContext())
			{
				var machine = new Machine { Name = "Bagger" };
				// The machine is added through the project's own collection, and the report's
				// operation refers to it.
				context.Projects.Single().Machines.Add(machine);
				var report = new DailyReport { ProjectID = database.ProjectID, Day = new DateTime(2024, 5, 6) };
				report.MachineOperations.Add(new MachineOperation { Machine = machine });
				context.DailyReports.Add(report);
				context.SaveChanges();
			}
			using (var vm = new MachinesViewModel())
			{
				vm.CurrentMachine = Assert.Single(vm.Machines);
				// Deleting removes the machine from the list at once; it is removed from the
				// database only when SaveChanges runs.
				vm.DeleteMachineCommand.Execute(null);
				Assert.Empty(vm.Machines);
				vm.SaveChanges();
			}
			using var check = database.CreateContext();
			Assert.Empty(check.Machines);
			// The operation is kept, with its machine reference set to null.
			Assert.Null(check.MachineOperations.Single().Machine);
		}
	}
}
