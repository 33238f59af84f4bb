using System;
using System.Globalization;
using System.Linq;
using CMS.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace CMS.ThirdParty.WeatherAPIs.APIXU
{
    /// <summary>
    /// Client of the APIXU weather web service, at the address and with the key of the program
    /// settings: the places of a name (search.json) and the past weather of a day at a place
    /// (history.json). A call that fails gives a result with the service's message.
    /// </summary>
    public class APIXUWeatherAPI
    {
        public APIXUWeatherAPI()
        {
            Server = ProgramSettingsHelper.Settings.WeatherServer;
            Key = ProgramSettingsHelper.Settings.WeatherAPIKey;
        }

        public string Server { get; set; }

        public string Key { get; set; }

        /// <summary>
        /// The places of the name: a <see cref="LocationsResult"/>, empty when there is none.
        /// </summary>
        public WeatherResult SearchLocations(string name)
        {
            var failure = Get("search.json", name, null, out var data);

            if (failure != null)
            {
                return failure;
            }

            return new LocationsResult(data.Select(x => new WeatherLocation
            {
                Name = (string)x["name"],
                Region = (string)x["region"],
                Country = (string)x["country"],
                Location = string.Format(CultureInfo.InvariantCulture, "{0},{1}", (double)x["lat"], (double)x["lon"])
            }).ToList());
        }

        /// <summary>
        /// The weather of the day at the location (a place's <see cref="WeatherLocation.Location"/>):
        /// a <see cref="WeatherDataResult"/>.
        /// </summary>
        public WeatherResult GetWeatherData(string location, DateTime day)
        {
            var failure = Get("history.json", location, day, out var data);

            if (failure != null)
            {
                return failure;
            }

            var values = data["forecast"]?["forecastday"]?.FirstOrDefault()?["day"];

            if (values == null)
            {
                return new WeatherResult(false, "The weather service gave no weather for " + day.ToShortDateString() + ".");
            }

            return new WeatherDataResult(new WeatherData
            {
                MinTemp = (double)values["mintemp_c"],
                MaxTemp = (double)values["maxtemp_c"],
                Precipitation = (double)values["totalprecip_mm"],
                WindSpeed = (double)values["maxwind_kph"],
                Conditions = (string)values["condition"]?["text"]
            });
        }

        /// <summary>
        /// Gets the resource for the query (and the day); null when the service answered with data,
        /// else the failed result.
        /// </summary>
        private WeatherResult Get(string resource, string query, DateTime? day, out JToken data)
        {
            data = null;
            var request = new RestRequest(resource)
                .AddQueryParameter("key", Key ?? string.Empty)
                .AddQueryParameter("q", query ?? string.Empty);

            if (day.HasValue)
            {
                request.AddQueryParameter("dt", day.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            }

            try
            {
                using (var client = new RestClient(Server))
                {
                    // Blocks the calling thread until the response arrives.
                    var response = client.ExecuteAsync(request).GetAwaiter().GetResult();

                    if (string.IsNullOrWhiteSpace(response.Content))
                    {
                        return new WeatherResult(false, response.ErrorMessage ?? response.StatusDescription);
                    }

                    var answer = JToken.Parse(response.Content);
                    var error = (answer as JObject)?["error"];

                    if (error != null)
                    {
                        return new WeatherResult(false, (string)error["message"]);
                    }

                    if (!response.IsSuccessful)
                    {
                        return new WeatherResult(false, response.StatusDescription);
                    }

                    data = answer;
                    return null;
                }
            }
            catch (Exception ex) when (ex is JsonException || ex is UriFormatException || ex is ArgumentException)
            {
                return new WeatherResult(false, ex.Message);
            }
        }
    }
}
