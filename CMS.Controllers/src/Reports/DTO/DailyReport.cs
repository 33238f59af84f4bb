using System;
using System.Collections.Generic;

namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A daily report with its weather, workers, work items, machines and deliveries; its day is the
    /// daily report filter's.
    /// </summary>
    public class DailyReport : IDailyReportFilterable
    {
        public DateTime Day { get; set; }

        public string Date { get; set; }

        public string Number { get; set; }

        public string Weather { get; set; }

        public string TemperatureMin { get; set; }

        public string TemperatureMax { get; set; }

        public string Precipitation { get; set; }

        public string WindSpeed { get; set; }

        public bool WeatherCausedDelay { get; set; }

        public string Comments { get; set; }

        public int TotalWorkers { get; set; }

        public List<Worker> Workers { get; set; }

        public List<WorkItem> WorkItems { get; set; }

        public string Machines { get; set; }

        public List<MaterialDelivery> MaterialDeliveries { get; set; }
    }
}
