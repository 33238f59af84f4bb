using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A day of the time sheet of an employee.
    /// </summary>
    [Table("time_days")]
    public class TimeDay
    {
        public int ID { get; set; }

        public Employee Employee { get; set; }

        public DateTime Day { get; set; }

        public TimeCategory Category { get; set; }
    }
}
