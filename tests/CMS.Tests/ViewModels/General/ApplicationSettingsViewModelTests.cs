/*
 * Logs in the administrator, fills a temporary cache folder, and uses ApplicationSettingsViewModel
 * to switch on the file cache at that folder, flip the theme, clear the cache and save. It then
 * checks the emptied folder, the theme change and the stored path, and that a view model without a
 * session shows no program settings. The finally block restores the theme, removes the saved
 * program settings file and the folder.
 */
using System.IO;
using CMS.Controllers;
using CMS.Controllers.Users;
using CMS.Model;
using CMS.ViewModels.General;
using Xunit;

namespace CMS.Tests.ViewModels.General
{
	public class ApplicationSettingsViewModelTests
	{
		[SkippableFact]
		public void AdministratorClearsTheFileCacheAndTheSettingsAreSaved()
		{
			using var database = new ClientDatabase();
			using (var controller = new UserController())
			{
				controller.SetUserData("admin", "admin", null);
			}
			var cache = Directory.CreateTempSubdirectory("cms-cache-").FullName;
			File.WriteAllText(Path.Combine(cache, "plan.pdf"), "cached");
			Directory.CreateDirectory(Path.Combine(cache, "photos"));
			// The theme is kept so the finally block can restore it.
			var theme = UserSettingsHelper.Settings.Theme;
			try
			{
				var viewModel = new ApplicationSettingsViewModel(UserSession.Instance);
				viewModel.ProgramSettings.UseFileCache = true;
				// As the folder dialog of SelectPathCommand sets it.
				viewModel.ProgramSettings.FileCachePath = cache;
				// Switching to the opposite theme makes sure ThemeChanged must become true.
				viewModel.UserSettings.Theme = theme == Themes.Dark ? Themes.Light : Themes.Dark;
				// The command runs inside the YesAnswer scope, so its question is answered yes.
				using (YesAnswer.Begin())
				{
					viewModel.ClearCacheCommand.Execute(null);
				}
				viewModel.SaveSettings();

				// Both the file and the subfolder are removed.
				Assert.Empty(Directory.EnumerateFileSystemEntries(cache));
				Assert.True(viewModel.ThemeChanged);
				Assert.Equal(cache, ProgramSettingsHelper.Load().FileCachePath);
				// Without an administrator the program's settings are neither shown nor cleared.
				var userViewModel = new ApplicationSettingsViewModel(null);
				Assert.Null(userViewModel.ProgramSettings);
				Assert.False(userViewModel.ClearCacheCommand.CanExecute(null));
			}
			finally
			{
				UserSettingsHelper.Settings.Theme = theme;
				File.Delete(Path.Combine(Globals.SettingsPath, "ProgramSettings.xml"));
				// The saved program settings file is deleted and the settings are loaded again, so
				// the test's cache path is not kept.
				ProgramSettingsHelper.Load();
				Directory.Delete(cache, true);
			}
		}
	}
}
