// Stand-in for the APIXU weather web service, a server outside this repository: it serves the
// places and the past weather of a JSON data file on 127.0.0.1 in the protocol that
// CMS.ThirdParty.WeatherAPIs.APIXU.APIXUWeatherAPI calls (GET search.json?q= gives the places
// whose name holds the text; GET history.json?q=&dt=yyyy-MM-dd the weather of the day at the
// place named by its "lat,lon" or its name; failures answer {"error":{"code","message"}}).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace APIXU
{
    /// <summary>
    /// Serves the data file at http://127.0.0.1:port/
    /// </summary>
    public class APIXUServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly JsonArray places;

        /// <summary>Starts serving the data file on the port</summary>
        public APIXUServer(int port, string dataFile)
        {
            places = JsonNode.Parse(File.ReadAllText(dataFile))["Places"].AsArray();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Runs until stopped: APIXU [port] [data file] (8091 and weather.json beside the program by default)</summary>
        public static void Main(string[] args)
        {
            using (var server = new APIXUServer(args.Length > 0 ? int.Parse(args[0]) : 8091, args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "weather.json")))
            {
                Console.WriteLine("Serving weather data at " + server.listener.Prefixes.First());
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>Stops serving</summary>
        public void Dispose()
        {
            listener.Close();
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                using (var response = context.Response)
                {
                    response.ContentType = "application/json";
                    JsonSerializer.Serialize(response.OutputStream, Answer(context.Request, response));
                }
            }
        }

        private JsonNode Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            var query = request.QueryString["q"];
            if (string.IsNullOrWhiteSpace(query))
                return Error(response, 1003, "Parameter q is missing.");

            switch (request.Url.AbsolutePath.Trim('/'))
            {
                case "search.json":
                    return new JsonArray(places.Where(x => ((string)x["name"]).Contains(query.Trim(), StringComparison.OrdinalIgnoreCase)).Select(Place).ToArray());
                case "history.json":
                    var place = places.FirstOrDefault(x => Names(x, query));
                    if (place == null)
                        return Error(response, 1006, "No matching location found.");
                    var day = place["days"].AsArray().FirstOrDefault(x => (string)x["date"] == request.QueryString["dt"]);
                    if (day == null)
                        return Error(response, 1008, "No weather found for the date.");
                    return new JsonObject
                    {
                        ["location"] = Place(place),
                        ["forecast"] = new JsonObject { ["forecastday"] = new JsonArray(day.DeepClone()) }
                    };
                default:
                    response.StatusCode = (int)HttpStatusCode.NotFound;
                    return new JsonObject { ["error"] = new JsonObject { ["code"] = 1005, ["message"] = "API request url is invalid." } };
            }
        }

        /// <summary>A place without its days</summary>
        private static JsonNode Place(JsonNode place)
        {
            var result = place.DeepClone().AsObject();
            result.Remove("days");
            return result;
        }

        /// <summary>The query names the place by its "lat,lon" (to a hundredth) or its name</summary>
        private static bool Names(JsonNode place, string query)
        {
            var parts = query.Split(',');
            if (parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
                return Math.Abs((double)place["lat"] - lat) < 0.01 && Math.Abs((double)place["lon"] - lon) < 0.01;
            return string.Equals((string)place["name"], query.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        private static JsonNode Error(HttpListenerResponse response, int code, string message)
        {
            response.StatusCode = (int)HttpStatusCode.BadRequest;
            return new JsonObject { ["error"] = new JsonObject { ["code"] = code, ["message"] = message } };
        }
    }
}
