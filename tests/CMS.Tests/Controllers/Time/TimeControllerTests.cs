/*
 * Drives TimeController the way the time screens do, then checks what a second controller or a
 * plain database context reads back. Each test opens controllers with a user name, changes days,
 * standards or bookings, and calls SaveChanges. It then opens a fresh controller, so the
 * assertions see stored values and not the first controller's objects. Times are set as bare times
 * of day through At and come back on the date of the day they belong to. The tests rely on data
 * already in the new database: the admin user's employee Muster, a second employee Test, one
 * project, and exactly one work and one non-work category.
 */
using System;
using System.Linq;
using CMS.Controllers.Time;
using CMS.Model;
using Xunit;

namespace CMS.Tests.Controllers.Time
{
	/// <summary>
	/// The time module as TimeViewModel, its day, booking and standards dialogs and the two control
	/// dialogs drive TimeController, then the rule of the day's worked time against the standard.
	/// </summary>
	public class TimeControllerTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance of the class for every test and calls Dispose afterwards, so
		/// each test starts on its own ClientDatabase.
		/// </summary>
		readonly ClientDatabase database = new ClientDatabase();

		public void Dispose() => database.Dispose();

		/// <summary>
		/// Gives a DateTime on the default date that carries only a time of day; At(7, 30) is 07:30
		/// on 1 January of year 1. The controller places it on the day's own date, as the stored
		/// 2024-02-05 08:00 below shows.
		/// </summary>
		static DateTime At(int hours, int minutes = 0) => default(DateTime).AddHours(hours).AddMinutes(minutes);

		[SkippableFact]
		public void ComingAndGoingAreStampedOnToday()
		{
			using var manager = new TimeController("admin");
			Assert.True(manager.CanEdit());
			// Taken before SetComing, so the stamped start must fall between this moment and the
			// check.
			var before = DateTime.Now;
			manager.SetComing();
			Assert.True(manager.SaveChanges());
			manager.SetGoing();
			Assert.True(manager.SaveChanges());

			// A second controller reads from the database, so both stamps must have been saved and
			// not only held in the first controller.
			using var other = new TimeController("admin");
			var today = other.GetDays(DateTime.Today.Month, DateTime.Today.Year).Single(x => x.Day == DateTime.Today);
			Assert.InRange(today.Start.Value, before, DateTime.Now);
			Assert.InRange(today.End.Value, today.Start.Value, DateTime.Now);
			Assert.Equal("Muster", today.Employee.LastName);
		}

		[SkippableFact]
		public void DaysOfAMonthAreMadeEditedAndKeptWhenMovingBetweenMonths()
		{
			using var manager = new TimeController("admin");
			var days = manager.GetDays(2, 2024);
			// 2024 is a leap year, so February yields 29 days, one per date in order.
			Assert.Equal(Enumerable.Range(1, 29).Select(x => new DateTime(2024, 2, x)), days.Select(x => x.Day));
			// The day dialog works on the shared controller.
			var day = days[4];
			day.Category = manager.GetTimeCategories().Single(x => !x.WorkDay);
			day.Start = At(8);
			day.End = At(12);
			// Moving to the next month saves the days made.
			Assert.Equal(31, manager.GetDays(3, 2024).Count);
			Assert.True(manager.SaveChanges());

			using var other = new TimeController("admin");
			// Index 4 is 5 February, the day edited above.
			var stored = other.GetDays(2, 2024)[4];
			Assert.Equal(new DateTime(2024, 2, 5, 8, 0, 0), stored.Start);
			Assert.Equal(new DateTime(2024, 2, 5, 12, 0, 0), stored.End);
			Assert.False(stored.Category.WorkDay);
			using var context = database.CreateContext();
			// 29 February days plus 31 March days make 60 rows, so both months requested were
			// stored, not only the one shown last.
			Assert.Equal(60, context.TimeDays.Count());
		}

		[SkippableFact]
		public void BookingsOnProjectsAreAddedEditedAndDeleted()
		{
			using var manager = new TimeController("admin");
			var day = manager.GetDays(5, 2024)[0];
			var project = manager.GetProjects().First();
			var performance = manager.AddPerformance(day, project);
			performance.Start = At(7, 30);
			performance.End = At(11);
			Assert.True(manager.SaveChanges());
			Assert.Equal(project.Name, Assert.Single(manager.GetPerformances(day)).Project);
			// 07:30 to 11:00 gives 3.5 hours.
			Assert.Equal(TimeSpan.FromHours(3.5), performance.Duration);
			Assert.Equal(new DateTime(2024, 5, 1, 7, 30, 0), performance.Start);

			// A cancelled edit is dropped again.
			performance.End = At(12);
			// Rereads the booking from the store, so the unsaved 12:00 end is replaced by the
			// saved 11:00.
			manager.RefreshPerformance(performance);
			Assert.Equal(new DateTime(2024, 5, 1, 11, 0, 0), performance.End);

			manager.DeletePerformance(performance);
			Assert.True(manager.SaveChanges());
			Assert.Empty(manager.GetPerformances(day));
		}

		[SkippableFact]
		public void StandardsGiveNewDaysTheirWorkAndADayCountsItsOvertimeAgainstIt()
		{
			// The standards are saved and their controller disposed before June's days are first
			// requested, so the new days are built from the saved standard.
			using (var standards = new TimeController("admin"))
			{
				var list = standards.GetTimeStandards();
				// Ordered Monday to Saturday with Sunday last, following the DayOfWeek values 1 to
				// 6 and then 0.
				Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 0 }, list.Select(x => x.DayOfWeek));
				var monday = list[0];
				monday.Category = standards.GetTimeCategories().Single(x => x.WorkDay);
				monday.Start = At(7);
				monday.End = At(16);
				// Only the time of day counts here: At(1) is a one-hour break.
				monday.Break = At(1);
				// 9 hours from 7 to 16, less the 1-hour break, gives 8.
				Assert.Equal(TimeSpan.FromHours(8), monday.RequiredWork);
				Assert.True(standards.SaveChanges());
			}
			using var manager = new TimeController("admin");
			var days = manager.GetDays(6, 2024);
			var mondays = days.Where(x => x.Day.DayOfWeek == DayOfWeek.Monday).ToList();
			Assert.All(mondays, x => Assert.Equal((TimeSpan.FromHours(8), TimeSpan.FromHours(1), true), (x.RequiredWork, x.Break.Value.TimeOfDay, x.Category.WorkDay)));
			// Only Monday's standard was changed, and every other day of June comes out with no
			// required work.
			Assert.All(days.Except(mondays), x => Assert.Equal(TimeSpan.Zero, x.RequiredWork));

			// Coming only counts nothing yet; the required work is owed.
			var day = mondays[0];
			day.Start = At(7);
			Assert.Equal(TimeSpan.Zero, day.WorkedTime);
			// Overtime is worked time less required work: 0 − 8 = −8 hours.
			Assert.Equal(TimeSpan.FromHours(-8), day.Overtime);
			// From 7 to 17 with an hour's break is an hour beyond the standard.
			day.End = At(17);
			// 10 hours present less the 1-hour break gives 9 worked, and 9 − 8 = 1 hour of
			// overtime.
			Assert.Equal(TimeSpan.FromHours(9), day.WorkedTime);
			Assert.Equal(TimeSpan.FromHours(1), day.Overtime);
			// A holiday owes no work.
			var holiday = mondays[1];
			holiday.Category = manager.GetTimeCategories().Single(x => !x.WorkDay);
			// With a work category this empty Monday would owe its 8 hours like the one above and
			// show −8.
			Assert.Equal(TimeSpan.Zero, holiday.Overtime);
		}

		[SkippableFact]
		public void TheControlShowsTheDaysAndBookingsOfAllUsers()
		{
			int projectID;
			using (var context = database.CreateContext())
			{
				// tanja is linked to the employee Test, so the control view can tell the two
				// users' days apart by last name.
				context.Users.Add(new User { UserName = "tanja", Employee = context.Employees.Single(x => x.LastName == "Test") });
				context.SaveChanges();
				projectID = context.Projects.Single().ID;
			}
			// Each user works through their own controller in a different month; requesting the
			// month creates all of its 31 days.
			foreach (var (user, month) in new[] { ("admin", 1), ("tanja", 3) })
			{
				using var manager = new TimeController(user);
				// A booking with no times set is still stored and listed.
				manager.AddPerformance(manager.GetDays(month, 2024)[0], manager.GetProject(projectID));
				Assert.True(manager.SaveChanges());
			}
			using var control = new TimeController("admin");
			Assert.True(control.CanEditAsAdmin());
			Assert.Equal(new[] { "Muster", "Test" }, control.GetAllDays().Select(x => x.Employee.LastName).Distinct());
			// January's 31 days for admin plus March's 31 for tanja.
			Assert.Equal(31 + 31, control.GetAllDays().Count);
			// One entry per month that has days, given as the first of that month.
			Assert.Equal(new[] { new DateTime(2024, 1, 1), new DateTime(2024, 3, 1) }, control.GetAllMonths());
			// One booking per user, returned in the order asserted.
			Assert.Equal(new[] { "Muster", "Test" }, control.GetAllPerformances().Select(x => x.Day.Employee.LastName));
		}
	}
}
