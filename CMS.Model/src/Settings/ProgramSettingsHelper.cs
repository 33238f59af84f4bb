namespace CMS.Model
{
    /// <summary>
    /// The program's settings on this computer, kept in ProgramSettings.xml.
    /// </summary>
    public static class ProgramSettingsHelper
    {
        private const string FileName = "ProgramSettings.xml";

        private static ApplicationSettings settings;

        /// <summary>
        /// Gets the settings, read on first use.
        /// </summary>
        public static ApplicationSettings Settings => settings ??= Load();

        /// <summary>
        /// Reads the settings again; they replace <see cref="Settings"/>.
        /// </summary>
        public static ApplicationSettings Load()
        {
            return settings = SettingsFile.Load<ApplicationSettings>(FileName);
        }

        public static void Save()
        {
            SettingsFile.Save(FileName, Settings);
        }
    }
}
