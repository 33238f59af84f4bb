using CMS.ThirdParty.WeatherAPIs;
using CMS.ThirdParty.WeatherAPIs.APIXU;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;
using System.Windows.Input;

namespace CMS.ViewModels.DailyReports
{
    /// <summary>
    /// Chooses the place whose past weather the weather service gives for the daily reports: the
    /// places of the project's town are offered at once, another name can be searched.
    /// </summary>
    public class MultiWeatherLookupViewModel : ViewModel
    {
        protected readonly APIXUWeatherAPI api = new APIXUWeatherAPI();
        private string town;
        private List<WeatherLocation> towns = new List<WeatherLocation>();
        private WeatherLocation selectedTown;
        private string message;

        public MultiWeatherLookupViewModel(string town)
        {
            this.town = town;
            SearchCommand = new ActionCommand(SearchCommandExecute, () => !string.IsNullOrWhiteSpace(Town));

            if (SearchCommand.CanExecute(null))
            {
                SearchCommandExecute();
            }
        }

        /// <summary>
        /// Gets or sets the name the places are searched by.
        /// </summary>
        public string Town
        {
            get { return town; }
            set
            {
                if (town != value)
                {
                    town = value;
                    OnPropertyChanged(() => Town);
                }
            }
        }

        public List<WeatherLocation> Towns
        {
            get { return towns; }
            private set
            {
                towns = value;
                OnPropertyChanged(() => Towns);
            }
        }

        public WeatherLocation SelectedTown
        {
            get { return selectedTown; }
            set
            {
                if (selectedTown != value)
                {
                    selectedTown = value;
                    OnPropertyChanged(() => SelectedTown);
                }
            }
        }

        /// <summary>
        /// The service's message when the last call failed, else null.
        /// </summary>
        public string Message
        {
            get { return message; }
            protected set
            {
                message = value;
                OnPropertyChanged(() => Message);
            }
        }

        public ICommand SearchCommand { get; }

        /// <summary>
        /// The first place found is chosen.
        /// </summary>
        private void SearchCommandExecute()
        {
            var result = api.SearchLocations(Town);
            Towns = (result as LocationsResult)?.Locations ?? new List<WeatherLocation>();
            SelectedTown = Towns.Count > 0 ? Towns[0] : null;
            Message = result.Success ? null : result.Message;
        }
    }
}
