using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A day of the time sheet of an employee. The times are kept as ticks of the time of day;
    /// Start, End and Break give them on the date of the day.
    /// </summary>
    [Table("time_days")]
    public class TimeDay
    {
        public int ID { get; set; }

        public virtual Employee Employee { get; set; }

        public DateTime Day { get; set; }

        public virtual TimeCategory Category { get; set; }

        public long? StartTicks { get; set; }

        public long? EndTicks { get; set; }

        public long? BreakTicks { get; set; }

        /// <summary>
        /// The work the standard of the weekday asks for, taken when the day was made.
        /// </summary>
        public long? RequiredWorkTicks { get; set; }

        [NotMapped]
        public DateTime? Start { get => ToDate(StartTicks); set => StartTicks = value?.TimeOfDay.Ticks; }

        [NotMapped]
        public DateTime? End { get => ToDate(EndTicks); set => EndTicks = value?.TimeOfDay.Ticks; }

        /// <summary>
        /// Only the time of day counts: 00:30 is a break of half an hour.
        /// </summary>
        [NotMapped]
        public DateTime? Break { get => ToDate(BreakTicks); set => BreakTicks = value?.TimeOfDay.Ticks; }

        [NotMapped]
        public TimeSpan RequiredWork { get => TimeSpan.FromTicks(RequiredWorkTicks ?? 0); set => RequiredWorkTicks = value.Ticks; }

        /// <summary>
        /// From coming to going less the break; nothing until both are recorded.
        /// </summary>
        [NotMapped]
        public TimeSpan WorkedTime => StartTicks.HasValue && EndTicks.HasValue ? TimeSpan.FromTicks(EndTicks.Value - StartTicks.Value - (BreakTicks ?? 0)) : TimeSpan.Zero;

        /// <summary>
        /// The worked time beyond the required work, negative when less was worked. A day whose
        /// category is no work day (a holiday) requires no work.
        /// </summary>
        [NotMapped]
        public TimeSpan Overtime => WorkedTime - (Category == null || Category.WorkDay ? RequiredWork : TimeSpan.Zero);

        private DateTime? ToDate(long? ticks)
        {
            return ticks.HasValue ? Day.Date.AddTicks(ticks.Value) : (DateTime?)null;
        }
    }
}
