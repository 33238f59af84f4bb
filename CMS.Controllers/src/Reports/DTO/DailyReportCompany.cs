namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A company of the project with what it did over the daily reports; its name is the companies
    /// filter's.
    /// </summary>
    public class DailyReportCompany : ICompanyFilterable
    {
        public string Name { get; set; }

        /// <summary>
        /// The daily reports on which it had workers or work.
        /// </summary>
        public int Days { get; set; }

        public int Workers { get; set; }

        public int WorkItems { get; set; }
    }
}
