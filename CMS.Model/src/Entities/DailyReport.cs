/*
 * Entity for one day's report on a project, stored in dailyreports. It holds the weather readings
 * and comments, plus collections of workers, work done, machine use, deliveries, photos,
 * attachments, disruptions, instructions and meetings, all of which start empty. The project is
 * referred to only by the ProjectID number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace CMS.Model
{
    /// <summary>
    /// The report of one day on a project.
    /// </summary>
    [Table("dailyreports")]
    public class DailyReport
    {
        public DailyReport()
        {
            Workers = new HashSet<Worker>();
            WorkItems = new HashSet<WorkItem>();
            MachineOperations = new HashSet<MachineOperation>();
            MaterialDeliveries = new HashSet<MaterialDelivery>();
            Photos = new HashSet<Photo>();
            Attachments = new HashSet<DailyReportAttachment>();
            Distortions = new HashSet<Distortion>();
            Instructions = new HashSet<Instruction>();
            Meetings = new HashSet<DailyReportMeeting>();
        }

        public int ID { get; set; }

        public int ProjectID { get; set; }

        public DateTime Day { get; set; }

        /// <summary>
        /// The report number and the weather readings below are nullable, so null means the value
        /// was not entered rather than zero.
        /// </summary>
        public int? Number { get; set; }

        public string Weather { get; set; }

        public int? TemperatureMin { get; set; }

        public int? TemperatureMax { get; set; }

        public int? Precipitation { get; set; }

        public int? WindSpeed { get; set; }

        public bool WeatherCausedDelay { get; set; }

        public string Comments { get; set; }

        /// <summary>
        /// TotalWorkers adds up each Worker's own TotalWorkers over this collection in memory, not
        /// in a query. For example, entries of 3 and 5 give 8, and an empty collection gives 0.
        /// </summary>
        public virtual ICollection<Worker> Workers { get; set; }

        public virtual ICollection<WorkItem> WorkItems { get; set; }

        public virtual ICollection<MachineOperation> MachineOperations { get; set; }

        public virtual ICollection<MaterialDelivery> MaterialDeliveries { get; set; }

        public virtual ICollection<Photo> Photos { get; set; }

        public virtual ICollection<DailyReportAttachment> Attachments { get; set; }

        public virtual ICollection<Distortion> Distortions { get; set; }

        public virtual ICollection<Instruction> Instructions { get; set; }

        /// <summary>
        /// The context makes every meeting here require its daily report, with the dailyreport_id
        /// column as the key.
        /// </summary>
        public virtual ICollection<DailyReportMeeting> Meetings { get; set; }

        /// <summary>
        /// The workers of all companies.
        /// </summary>
        [NotMapped]
        public int TotalWorkers => Workers.Sum(x => x.TotalWorkers);
    }
}
