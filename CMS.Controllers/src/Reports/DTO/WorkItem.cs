namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A work done on the day of a daily report.
    /// </summary>
    public class WorkItem
    {
        public string Company { get; set; }

        public string WBSItem { get; set; }

        public string Description { get; set; }

        public string Location { get; set; }
    }
}
