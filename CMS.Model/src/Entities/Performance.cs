/*
 * Holds one row of a project's performance for one month, tied to its PerformanceMonth by
 * PerformanceMonthID, with the project's data kept as plain values next to the last and current
 * performance figures, the percent complete and the remaining amount. Verified alone goes through
 * the base class's Set; every other property is a plain auto-property.
 */
using System;

namespace CMS.Model
{
    /// <summary>
    /// The performance of a project in one month.
    /// </summary>
    public class Performance : NotifyingEntity
    {
        private bool verified;

        public int ID { get; set; }

        public int PerformanceMonthID { get; set; }

        public virtual PerformanceMonth PerformanceMonth { get; set; }

        /// <summary>
        /// Nullable, so a row can stand without a linked project; the project's name, number and
        /// other data are then only in the text fields below.
        /// </summary>
        public int? ProjectID { get; set; }

        public string ProjectName { get; set; }

        public string ProjectNumber { get; set; }

        public string SolicitationNumber { get; set; }

        public string CostAccount { get; set; }

        public string Contract { get; set; }

        public string ProjectManager { get; set; }

        public string Region { get; set; }

        public string Status { get; set; }

        public DateTime? AwardDate { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public decimal? ProjectAmount { get; set; }

        public decimal? ModificationsAmount { get; set; }

        public decimal? TotalAmount { get; set; }

        public decimal? LastPerformance { get; set; }

        public decimal? LastPercentComplete { get; set; }

        public decimal CurrentPerformance { get; set; }

        public decimal PerformanceAmount { get; set; }

        public int PercentComplete { get; set; }

        public decimal RemainingAmount { get; set; }

        public bool Verified
        {
            get => verified;
            set => Set(ref verified, value);
        }

        public string Comments { get; set; }
    }
}
