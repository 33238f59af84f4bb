/*
 * Counts the people of one company by role; TotalWorkers adds up all eight counts.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// The workers of a company on the day of a daily report.
    /// </summary>
    public class Worker
    {
        public int ID { get; set; }

        public virtual Company Company { get; set; }

        public int SiteManagers { get; set; }

        public int Supervisors { get; set; }

        public int Foremen { get; set; }

        public int Craftsmen { get; set; }

        public int Workers { get; set; }

        public int Helpers { get; set; }

        public int Machinists { get; set; }

        public int Others { get; set; }

        /// <summary>
        /// Computed and not stored: 1 site manager, 2 foremen and 10 workers, with the rest at 0,
        /// give 13.
        /// </summary>
        [NotMapped]
        public int TotalWorkers => SiteManagers + Supervisors + Foremen + Craftsmen + Workers + Helpers + Machinists + Others;
    }
}
