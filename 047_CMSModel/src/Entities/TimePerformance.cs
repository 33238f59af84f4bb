using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// Time an employee worked for a project on a day.
    /// </summary>
    [Table("time_performances")]
    public class TimePerformance
    {
        public int ID { get; set; }

        public TimeDay Day { get; set; }

        public string Project { get; set; }

        public long StartTicks { get; set; }

        public long EndTicks { get; set; }

        [NotMapped]
        public TimeSpan Start { get => TimeSpan.FromTicks(StartTicks); set => StartTicks = value.Ticks; }

        [NotMapped]
        public TimeSpan End { get => TimeSpan.FromTicks(EndTicks); set => EndTicks = value.Ticks; }

        [NotMapped]
        public TimeSpan Duration => End - Start;
    }
}
