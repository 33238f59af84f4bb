using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// Time an employee worked for a project on a day. The times are kept as ticks of the time of
    /// day; Start and End give them on the date of the day, as the time pickers edit them.
    /// </summary>
    [Table("time_performances")]
    public class TimePerformance
    {
        public int ID { get; set; }

        public virtual TimeDay Day { get; set; }

        public string Project { get; set; }

        public long StartTicks { get; set; }

        public long EndTicks { get; set; }

        [NotMapped]
        public DateTime Start { get => (Day?.Day.Date ?? default).AddTicks(StartTicks); set => StartTicks = value.TimeOfDay.Ticks; }

        [NotMapped]
        public DateTime End { get => (Day?.Day.Date ?? default).AddTicks(EndTicks); set => EndTicks = value.TimeOfDay.Ticks; }

        [NotMapped]
        public TimeSpan Duration => TimeSpan.FromTicks(EndTicks - StartTicks);
    }
}
