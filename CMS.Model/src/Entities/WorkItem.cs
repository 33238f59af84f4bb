namespace CMS.Model
{
    /// <summary>
    /// Work done on the day of a daily report.
    /// </summary>
    public class WorkItem
    {
        public int ID { get; set; }

        public virtual DailyReport DailyReport { get; set; }

        public virtual Company Company { get; set; }

        public virtual WBSItem WBSItem { get; set; }

        public string Description { get; set; }

        public string Location { get; set; }
    }
}
