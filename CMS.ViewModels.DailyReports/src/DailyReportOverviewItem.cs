/*
 * One overview row: its date or period label, the summed worker count and the weather-delay count.
 */
namespace CMS.ViewModels.DailyReports {
    public class DailyReportOverviewItem {
        public string Date { get; set; }
        public int Workers { get; set; }
        public int WeatherDelay { get; set; }
    }
}
