using CMS.ThirdParty.WeatherAPIs;
using ES.Tools.Core.MVVM;
using System;
using System.Windows.Input;

namespace CMS.ViewModels.DailyReports
{
    /// <summary>
    /// Looks up the past weather of one day at the chosen place, for the daily report of that day.
    /// </summary>
    public class WeatherLookupViewModel : MultiWeatherLookupViewModel
    {
        private WeatherData data;

        public WeatherLookupViewModel(string town, DateTime day) : base(town)
        {
            Day = day;
            LookupCommand = new ActionCommand(LookupCommandExecute, () => SelectedTown != null);
        }

        public DateTime Day { get; }

        /// <summary>
        /// The weather the service gave for the day, null before or when the lookup failed.
        /// </summary>
        public WeatherData Data
        {
            get { return data; }
            private set
            {
                data = value;
                OnPropertyChanged(() => Data);
            }
        }

        public ICommand LookupCommand { get; }

        private void LookupCommandExecute()
        {
            var result = api.GetWeatherData(SelectedTown.Location, Day);
            Data = (result as WeatherDataResult)?.Data;
            Message = result.Success ? null : result.Message;
        }
    }
}
