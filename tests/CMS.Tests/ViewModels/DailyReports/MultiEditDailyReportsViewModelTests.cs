/*
 * Checks that MultiEditDailyReportsViewModel writes a value to every report only where the
 * matching Edit flag is set.
 */
using System.Collections.Generic;
using CMS.Model;
using CMS.ViewModels.DailyReports;
using Xunit;

namespace CMS.Tests.ViewModels.DailyReports
{
	public class MultiEditDailyReportsViewModelTests
	{
		[Fact]
		public void OnlyTheFieldsMarkedForEditingAreWritten()
		{
			var reports = new List<DailyReport> { new DailyReport { Weather = "sonnig", Comments = "a" }, new DailyReport { Weather = "Regen" } };
			// Weather is set, but no EditWeather flag is set, so "Schnee" must not be written.
			var vm = new MultiEditDailyReportsViewModel(reports) { Weather = "Schnee", WeatherCausedDelay = true, EditWeatherCausedDelay = true, Comments = "b", EditComments = true };
			vm.ApplyMultiEditValues();
			// Each report keeps its own weather, while delay and comments are overwritten in all
			// reports.
			Assert.Equal(new[] { "sonnig", "Regen" }, reports.ConvertAll(x => x.Weather));
			Assert.All(reports, x => Assert.True(x.WeatherCausedDelay));
			Assert.All(reports, x => Assert.Equal("b", x.Comments));
		}
	}
}
