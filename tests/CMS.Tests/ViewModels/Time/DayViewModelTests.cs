/*
 * Edits a day through DayViewModel on a TimeController and saves it through that controller. It
 * then reads the day back through a second controller over the same fresh database.
 */
using System;
using System.Linq;
using CMS.Controllers.Time;
using CMS.ViewModels.Time;
using Xunit;

namespace CMS.Tests.ViewModels.Time
{
	/// <summary>
	/// The day dialog as TimeViewModel.EditDayCommand opens it on the module's controller.
	/// </summary>
	public sealed class DayViewModelTests : IDisposable
	{
		readonly ClientDatabase database = new ClientDatabase();

		public void Dispose() => database.Dispose();

		/// <summary>
		/// Builds a time of day on the zero date. The assertions expect the stored day to keep its
		/// own date, 11 March 2024, with this time.
		/// </summary>
		static DateTime At(int hours, int minutes = 0) => default(DateTime).AddHours(hours).AddMinutes(minutes);

		[SkippableFact]
		public void DaysCategoryAndTimesAreEditedAndSavedWhenTheDialogCloses()
		{
			using (var manager = new TimeController("admin"))
			{
				// Index 10 among the days of March 2024 is the 11th, as the stored Start shows.
				var vm = new DayViewModel(manager, manager.GetDays(3, 2024)[10]);
				vm.CurrentDay.Category = vm.Categories.Single(x => x.WorkDay);
				vm.CurrentDay.Start = At(7);
				vm.CurrentDay.End = At(15, 30);
				vm.CurrentDay.Break = At(0, 30);
				Assert.True(manager.SaveChanges());
			}

			using var other = new TimeController("admin");
			var stored = other.GetDays(3, 2024)[10];
			Assert.Equal(new DateTime(2024, 3, 11, 7, 0, 0), stored.Start);
			// From 7:00 to 15:30 is 8.5 hours, and taking off the 30 minute break leaves 8.
			Assert.Equal(TimeSpan.FromHours(8), stored.WorkedTime);
			Assert.True(stored.Category.WorkDay);
		}
	}
}
