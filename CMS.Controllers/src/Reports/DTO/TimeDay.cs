namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A day of an employee's time sheet with the times worked and the work on the projects.
    /// </summary>
    public class TimeDay
    {
        public string Employee { get; set; }

        public string Day { get; set; }

        public string Category { get; set; }

        public string Start { get; set; }

        public string End { get; set; }

        public string Break { get; set; }

        public string WorkedTime { get; set; }

        public string RequiredWork { get; set; }

        public string Overtime { get; set; }

        public string Performances { get; set; }
    }
}
