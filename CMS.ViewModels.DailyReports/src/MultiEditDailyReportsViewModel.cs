/*
 * Holds the values to copy into a set of daily reports, with one switch per field that decides
 * whether that field is written. The value properties don't notify; only the switches do, and only
 * when they actually change. ApplyMultiEditValues walks the given list once and sets the
 * switched-on fields on each report.
 */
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
        private bool editWeather;
        private bool editWeatherCausedDelay;
        private bool editComments;

        public MultiEditDailyReportsViewModel(List<DailyReport> dailyReports)
        {
            // The list is kept as given, so ApplyMultiEditValues changes the caller's own report
            // objects.
            DailyReports = dailyReports;
        }

        public List<DailyReport> DailyReports { get; }

        public string Weather { get; set; }

        public bool EditWeather
        {
            get { return editWeather; }
            set
            {
                if (editWeather != value)
                {
                    editWeather = value;
                    OnPropertyChanged(() => EditWeather);
                }
            }
        }

        public bool WeatherCausedDelay { get; set; }

        public bool EditWeatherCausedDelay
        {
            get { return editWeatherCausedDelay; }
            set
            {
                if (editWeatherCausedDelay != value)
                {
                    editWeatherCausedDelay = value;
                    OnPropertyChanged(() => EditWeatherCausedDelay);
                }
            }
        }

        public string Comments { get; set; }

        public bool EditComments
        {
            get { return editComments; }
            set
            {
                if (editComments != value)
                {
                    editComments = value;
                    OnPropertyChanged(() => EditComments);
                }
            }
        }

        public void ApplyMultiEditValues()
        {
            // An empty list changes nothing. A field whose switch is off keeps each report's own
            // value.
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
                    // With EditComments on and Comments left null, every report's comments become
                    // null rather than being kept.
                    report.Comments = Comments;
                }
            }
        }
    }
}
