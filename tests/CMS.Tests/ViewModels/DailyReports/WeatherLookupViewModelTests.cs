using System;
using System.IO;
using System.Linq;
using CMS.Model;
using CMS.Tests.Controllers.Files;
using CMS.ViewModels.DailyReports;
using Xunit;

namespace CMS.Tests.ViewModels.DailyReports
{
	/// <summary>
	/// The past weather of a daily report's day from the weather service's stand-in stubs/APIXU,
	/// whose address is a program setting.
	/// </summary>
	public sealed class WeatherLookupViewModelTests : IDisposable
	{
		readonly string setting = ProgramSettingsHelper.Settings.WeatherServer;
		readonly APIXU.APIXUServer server;

		public WeatherLookupViewModelTests()
		{
			var port = FileManagerTests.FreePort();
			server = new APIXU.APIXUServer(port, Path.Combine(AppContext.BaseDirectory, "weather.json"));
			ProgramSettingsHelper.Settings.WeatherServer = "http://127.0.0.1:" + port + "/";
		}

		public void Dispose()
		{
			ProgramSettingsHelper.Settings.WeatherServer = setting;
			server.Dispose();
		}

		[Fact]
		public void TheWeatherOfTheDayIsLookedUpAtTheChosenPlace()
		{
			var vm = new WeatherLookupViewModel("Berlin", new DateTime(2024, 5, 7));
			Assert.Equal(new[] { "Germany", "United States of America" }, vm.Towns.Select(x => x.Country));
			Assert.Same(vm.Towns[0], vm.SelectedTown);
			vm.LookupCommand.Execute(null);
			Assert.Equal("Moderate rain", vm.Data.Conditions);
			Assert.Equal(6.5, vm.Data.Precipitation);
			Assert.Equal(16.2, vm.Data.MaxTemp);

			// A day the service has no weather for gives its message and no data.
			vm.SelectedTown = vm.Towns[1];
			vm.LookupCommand.Execute(null);
			Assert.Null(vm.Data);
			Assert.Equal("No weather found for the date.", vm.Message);
		}

		[Fact]
		public void APlaceTheServiceDoesNotKnowIsNotOffered()
		{
			var vm = new MultiWeatherLookupViewModel("Atlantis");
			Assert.Empty(vm.Towns);
			Assert.Null(vm.SelectedTown);
			vm.Town = "munich";
			vm.SearchCommand.Execute(null);
			Assert.Equal("Bayern", vm.SelectedTown.Region);
		}
	}
}
