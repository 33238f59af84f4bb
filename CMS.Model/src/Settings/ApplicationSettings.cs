namespace CMS.Model
{
    /// <summary>
    /// The settings of the program on this computer (see <see cref="ProgramSettingsHelper"/>).
    /// </summary>
    public class ApplicationSettings
    {
        /// <summary>
        /// Gets or sets whether files from the file server are kept in <see cref="FileCachePath"/>.
        /// </summary>
        public bool UseFileCache { get; set; }

        public string FileCachePath { get; set; }

        /// <summary>
        /// Gets or sets the largest file that can be uploaded, in megabytes.
        /// </summary>
        public int MaxFileSize { get; set; } = 100;

        public int MaxImageSize { get; set; }

        /// <summary>
        /// Gets or sets the address of the QC web service, ending in a slash.
        /// </summary>
        public string QCServer { get; set; } = "http://qc.example/";

        /// <summary>
        /// Gets or sets the address of the weather web service (APIXU), ending in a slash.
        /// </summary>
        public string WeatherServer { get; set; } = "http://api.apixu.com/v1/";

        /// <summary>
        /// Gets or sets the key the weather web service gives its users.
        /// </summary>
        public string WeatherAPIKey { get; set; }
    }
}
