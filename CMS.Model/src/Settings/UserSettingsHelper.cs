namespace CMS.Model
{
    /// <summary>
    /// The user's settings, kept in UserSettings.xml.
    /// </summary>
    public static class UserSettingsHelper
    {
        private const string FileName = "UserSettings.xml";

        private static UserSettings settings;

        /// <summary>
        /// Gets the settings, read on first use.
        /// </summary>
        public static UserSettings Settings => settings ??= SettingsFile.Load<UserSettings>(FileName);

        public static void Save()
        {
            SettingsFile.Save(FileName, Settings);
        }
    }
}
