using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// The standard working time of an employee on one weekday; a new day of the time sheet takes
    /// its category, break and required work from it.
    /// </summary>
    [Table("time_standardtime")]
    public class TimeStandard
    {
        public int ID { get; set; }

        public virtual Employee Employee { get; set; }

        /// <summary>
        /// The weekday as <see cref="System.DayOfWeek"/> counts it: Sunday 0 to Saturday 6.
        /// </summary>
        public int DayOfWeek { get; set; }

        public virtual TimeCategory Category { get; set; }

        public long? StartTicks { get; set; }

        public long? EndTicks { get; set; }

        public long? BreakTicks { get; set; }

        [NotMapped]
        public DateTime? Start { get => ToDate(StartTicks); set => StartTicks = value?.TimeOfDay.Ticks; }

        [NotMapped]
        public DateTime? End { get => ToDate(EndTicks); set => EndTicks = value?.TimeOfDay.Ticks; }

        [NotMapped]
        public DateTime? Break { get => ToDate(BreakTicks); set => BreakTicks = value?.TimeOfDay.Ticks; }

        /// <summary>
        /// From start to end less the break; nothing without both times.
        /// </summary>
        [NotMapped]
        public TimeSpan RequiredWork => StartTicks.HasValue && EndTicks.HasValue ? TimeSpan.FromTicks(EndTicks.Value - StartTicks.Value - (BreakTicks ?? 0)) : TimeSpan.Zero;

        private static DateTime? ToDate(long? ticks)
        {
            return ticks.HasValue ? default(DateTime).AddTicks(ticks.Value) : (DateTime?)null;
        }
    }
}
