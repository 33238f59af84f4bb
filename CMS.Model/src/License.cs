using System;

namespace CMS.Model
{
    /// <summary>
    /// The licence of the company as the licence server sends it (JSON): the number of users
    /// allowed in each module.
    /// </summary>
    public class License
    {
        public string Name { get; set; }

        public string Company { get; set; }

        public string EmailAddress { get; set; }

        public string Code { get; set; }

        public bool IsActive { get; set; }

        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Gets whether the licence is active and not expired.
        /// </summary>
        public bool IsValid => IsActive && (!ExpirationDate.HasValue || ExpirationDate.Value.Date >= DateTime.Today);

        public int Acquisition { get; set; }

        public int Addresses { get; set; }

        public int ConcreteReports { get; set; }

        public int DailyReports { get; set; }

        public int Deficiencies { get; set; }

        public int Drawings { get; set; }

        public int Links { get; set; }

        public int Meetings { get; set; }

        public int Photos { get; set; }

        public int ProjectPerformance { get; set; }

        public int Projects { get; set; }

        public int QC { get; set; }

        public int Schedules { get; set; }

        public int Time { get; set; }

        public int Todo { get; set; }
    }
}
