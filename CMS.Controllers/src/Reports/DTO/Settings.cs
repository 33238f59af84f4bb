namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// The company name and logo of the reports that show no project, registered as
    /// "ApplicationSettings".
    /// </summary>
    public class Settings
    {
        public string CompanyName { get; set; }

        public byte[] Logo { get; set; }

        public string Version { get; set; }
    }
}
