/*
 * Backs the settings dialog. It covers program-wide settings, which are loaded only for
 * administrators, and per-user settings, along with a cache-folder picker, a cache-size display
 * and a cache-clear action. The cache size is computed on a BackgroundWorker, which reports a
 * running byte total through progress events that update FileCacheSize. Picking a new folder or
 * clearing the cache starts that computation again. The host must call SaveSettings to persist
 * program settings and to learn whether the theme differs from the one captured at construction.
 */
using CMS.Controllers;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ResX;
using CMS.Tools.SystemTools;
using ES.Tools.Core.MVVM;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using WinForms = System.Windows.Forms;

namespace CMS.ViewModels.General
{
    public class ApplicationSettingsViewModel : ViewModel
    {
        /// <summary>
        /// This is the theme captured at construction. SaveSettings compares against it to set
        /// ThemeChanged.
        /// </summary>
        private readonly Themes oldTheme;

        /// <summary>
        /// Holds a formatted zero until the first progress report replaces it.
        /// </summary>
        public string FileCacheSize { get; private set; } = IO.FileSize(0);

        public ApplicationSettingsViewModel(UserSession userData)
        {
            // A null or non-admin session leaves ProgramSettings null. FileCachePath and
            // ClearCacheCommandCanExecute both allow for that.
            if (userData != null && userData.IsAdmin)
            {
                this.ProgramSettings = ProgramSettingsHelper.Load();
            }
            this.oldTheme = this.UserSettings.Theme;
            this.RefreshCacheSize();

            this.SelectPathCommand =
                new ActionCommand(param => this.SelectPathCommandExecute(), null);

            this.ClearCacheCommand =
                new ActionCommand(
                    param => this.ClearCacheCommandExecute(),
                    param => this.ClearCacheCommandCanExecute);
        }

        private void RefreshCacheSize()
        {
            // Progress reporting is switched on because the size travels to the UI only through
            // ProgressChanged. DoWork itself never sets a property.
            BackgroundWorker bw = new BackgroundWorker { WorkerReportsProgress = true };
            bw.DoWork += (sender, args) =>
            {
                if (!string.IsNullOrWhiteSpace(this.ProgramSettings.FileCachePath))
                {
                    // The boxed value must be a long (0L), because the handler unboxes it with a
                    // cast to long, and a boxed int would fail that cast.
                    bw.ReportProgress(0, 0L);
                    DirectoryInfo info = new DirectoryInfo(this.ProgramSettings.FileCachePath);
                    if (info.Exists)
                    {
                        long count = 0;
                        // The file list is materialised first so that its count is known for the
                        // percentage.
                        var collection = info.EnumerateFiles("*", SearchOption.AllDirectories).ToList();
                        for (var i = 0; i < collection.Count; i++)
                        {
                            count += collection[i].Length;
                            // The percentage is computed from the file index. With 4 files, the
                            // reports are 25, 50, 75 and 100, each carrying the running byte
                            // total.
                            bw.ReportProgress((i + 1) * 100 / collection.Count, count);
                        }
                    }
                }
            };
            bw.ProgressChanged += (sender, args) =>
            {
                // The UserState holds the running total, so the display climbs file by file until
                // the final sum.
                var size = (long)args.UserState;
                this.FileCacheSize = IO.FileSize(size);
                this.OnPropertyChanged(nameof(this.FileCacheSize));
            };
            bw.RunWorkerAsync();
        }

        public ApplicationSettings ProgramSettings { get; private set; }

        public UserSettings UserSettings => UserSettingsHelper.Settings;

        public string FileCachePath => this.ProgramSettings?.FileCachePath;

        public bool ThemeChanged { get; private set; }

        public ICommand SelectPathCommand { get; }

        private void SelectPathCommandExecute()
        {
            using (var dialog = new WinForms.FolderBrowserDialog())
            {
                dialog.Description = ResX.CMS.SelectDirectory;
                if (dialog.ShowDialog() == WinForms.DialogResult.OK)
                {
                    // Setting the new path, raising the property change and recomputing the size
                    // in that order makes the display reflect the chosen folder.
                    this.ProgramSettings.FileCachePath = dialog.SelectedPath;
                    this.OnPropertyChanged(nameof(this.FileCachePath));
                    this.RefreshCacheSize();
                }
            }
        }

        public ICommand ClearCacheCommand { get; }

        private void ClearCacheCommandExecute()
        {
            // Nothing is deleted unless the user answers yes.
            var result = UserNotificationService.Instance.Notify(ResX.CMS.MessageClearCacheQuestion, MessageType.Alert_YesNo);
            if (result == true)
            {
                DirectoryInfo info = new DirectoryInfo(this.ProgramSettings.FileCachePath);
                // Files are deleted one at a time, and a failure on one, such as a locked file, is
                // swallowed so the rest are still tried.
                foreach (var file in info.GetFiles("*", SearchOption.AllDirectories))
                {
                    try
                    {
                        file.Delete();
                    }
                    catch
                    {
                        // ignore
                    }
                }
                // Directories are removed only after the files, and each failure is ignored in the
                // same way.
                foreach (var file in info.GetDirectories("*", SearchOption.AllDirectories))
                {
                    try
                    {
                        file.Delete();
                    }
                    catch
                    {
                        // ignore
                    }
                }
                this.RefreshCacheSize();
            }
        }

        /// <summary>
        /// The command is enabled only when program settings are loaded, caching is on, a path is
        /// set and that directory exists.
        /// </summary>
        public bool ClearCacheCommandCanExecute =>
            this.ProgramSettings != null &&
            this.ProgramSettings.UseFileCache &&
            !string.IsNullOrWhiteSpace(this.ProgramSettings.FileCachePath) &&
            Directory.Exists(this.ProgramSettings.FileCachePath);

        public void SaveSettings()
        {
            if (this.ProgramSettings != null)
            {
                // Program settings are saved only for administrators, since only they had them
                // loaded.
                ProgramSettingsHelper.Save();
            }
            // ThemeChanged is true when the user theme differs from the one captured at
            // construction, and it is set whether or not program settings were saved.
            this.ThemeChanged = this.oldTheme != this.UserSettings.Theme;
        }
    }
}
