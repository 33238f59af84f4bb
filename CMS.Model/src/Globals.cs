using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace CMS.Model
{
    /// <summary>
    /// Names, version and folders of the running program.
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// Gets the version of the program.
        /// </summary>
        public static Version ApplicationVersion => (Assembly.GetEntryAssembly() ?? typeof(Globals).Assembly).GetName().Version;

        public static string ApplicationLongName => "CMS " + ApplicationVersion.ToString(3);

        public static string Copyright => (Assembly.GetEntryAssembly() ?? typeof(Globals).Assembly).GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;

        /// <summary>
        /// Gets the folder of the program.
        /// </summary>
        public static string CurrentPath => AppContext.BaseDirectory;

        /// <summary>
        /// Gets the folder, beside the program, that holds the settings files and the log.
        /// </summary>
        public static string SettingsPath => Path.Combine(CurrentPath, "Settings");

        public static string LogFileName => Path.Combine(SettingsPath, "CMS.log");

        /// <summary>
        /// Gets the folder for temporary files, ending with a separator.
        /// </summary>
        public static string TempPath => Path.GetTempPath();

        /// <summary>
        /// Gets the languages the options are named in (see <see cref="IOption"/>).
        /// </summary>
        public static ICollection<CultureInfo> SupportedOptionLanguages { get; } = new List<CultureInfo>
        {
            new CultureInfo("de"), new CultureInfo("en"), new CultureInfo("es"), new CultureInfo("fr"), new CultureInfo("it")
        };

        public static void CreateSettingsFolderIfNotExists()
        {
            Directory.CreateDirectory(SettingsPath);
        }
    }
}
