using CMS.Model;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;

namespace CMS.ViewModels.DailyReports
{
    /// <summary>
    /// Bulk editor for several daily reports: the weather, the weather delay and the comments, each
    /// with an Edit flag. Nothing reaches the reports until ApplyMultiEditValues runs, and then only
    /// the fields whose flag is on; the caller saves.
    /// </summary>
    public class MultiEditDailyReportsViewModel : ViewModel
    {
        public MultiEditDailyReportsViewModel(List<DailyReport> dailyReports)
        {
            DailyReports = dailyReports;
        }

        public List<DailyReport> DailyReports { get; }

        public string Weather { get; set; }

        public bool EditWeather { get; set; }

        public bool WeatherCausedDelay { get; set; }

        public bool EditWeatherCausedDelay { get; set; }

        public string Comments { get; set; }

        public bool EditComments { get; set; }

        public void ApplyMultiEditValues()
        {
            foreach (var report in DailyReports)
            {
                if (EditWeather)
                {
                    report.Weather = Weather;
                }

                if (EditWeatherCausedDelay)
                {
                    report.WeatherCausedDelay = WeatherCausedDelay;
                }

                if (EditComments)
                {
                    report.Comments = Comments;
                }
            }
        }
    }
}
