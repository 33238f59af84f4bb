/*
 * One row of the monthly performance report, with all values as text except Verified. It pairs the
 * last recorded performance and percent complete with the current ones, next to the contract
 * amounts, so a report can show both side by side.
 */
namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// The performance of a project in a month.
    /// </summary>
    public class Performance
    {
        public string ProjectName { get; set; }

        public string ProjectNumber { get; set; }

        public string SolicitationNumber { get; set; }

        public string CostAccount { get; set; }

        public string Contract { get; set; }

        public string ProjectManager { get; set; }

        public string Region { get; set; }

        public string Status { get; set; }

        public string AwardDate { get; set; }

        public string StartDate { get; set; }

        public string EndDate { get; set; }

        public string ProjectAmount { get; set; }

        public string ModificationsAmount { get; set; }

        /// <summary>
        /// TotalAmount is set on its own; nothing here derives it from ProjectAmount and
        /// ModificationsAmount.
        /// </summary>
        public string TotalAmount { get; set; }

        public string LastPerformance { get; set; }

        public string LastPercentComplete { get; set; }

        public string CurrentPerformance { get; set; }

        public string PerformanceAmount { get; set; }

        public string PercentComplete { get; set; }

        public string RemainingAmount { get; set; }

        public bool Verified { get; set; }

        public string Comments { get; set; }
    }
}
