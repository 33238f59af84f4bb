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
        }

        public int ID { get; set; }

        public int ProjectID { get; set; }

        public DateTime Day { get; set; }

        public int? Number { get; set; }

        public string Weather { get; set; }

        public int? TemperatureMin { get; set; }

        public int? TemperatureMax { get; set; }

        public int? Precipitation { get; set; }

        public int? WindSpeed { get; set; }

        public bool WeatherCausedDelay { get; set; }

        public string Comments { get; set; }

        public ICollection<Worker> Workers { get; set; }

        public ICollection<WorkItem> WorkItems { get; set; }

        public ICollection<MachineOperation> MachineOperations { get; set; }

        public ICollection<MaterialDelivery> MaterialDeliveries { get; set; }

        public ICollection<Photo> Photos { get; set; }

        public ICollection<DailyReportAttachment> Attachments { get; set; }

        /// <summary>
        /// The workers of all companies.
        /// </summary>
        [NotMapped]
        public int TotalWorkers => Workers.Sum(x => x.TotalWorkers);
    }
}
