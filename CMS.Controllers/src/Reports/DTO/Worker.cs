namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// The workers of a company on a daily report.
    /// </summary>
    public class Worker
    {
        public string Company { get; set; }

        public int SiteManagers { get; set; }

        public int Supervisors { get; set; }

        public int Foremen { get; set; }

        public int Craftsmen { get; set; }

        public int Workers { get; set; }

        public int Helpers { get; set; }

        public int Machinists { get; set; }

        public int Others { get; set; }

        public int TotalWorkers { get; set; }
    }
}
