// Stand-in for the QC web service, a server that is not in this repository: it serves the users,
// phases, trades and checks of a JSON data file on 127.0.0.1 in the protocol of
// CMS.Controllers.QCServerHelper (POST Token with a password grant gives a bearer token; with it,
// GET api/QCTrades[/{id}], api/QCPhases[/{id}], api/QCItems/GetItems?tradeID=&phaseID= and
// api/QCItems/{id}).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace QCServer
{
    /// <summary>
    /// Serves the data file at http://127.0.0.1:port/
    /// </summary>
    public class QCServer : IDisposable
    {
        private static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(1);

        private readonly HttpListener listener = new HttpListener();
        private readonly JsonNode data;
        private readonly ConcurrentDictionary<string, DateTime> tokens = new ConcurrentDictionary<string, DateTime>();

        /// <summary>Starts serving the data file on the port</summary>
        public QCServer(int port, string dataFile)
        {
            data = JsonNode.Parse(File.ReadAllText(dataFile));
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Runs until stopped: QCServer [port] [data file] (8090 and qc.json beside the program by default)</summary>
        public static void Main(string[] args)
        {
            using (var server = new QCServer(args.Length > 0 ? int.Parse(args[0]) : 8090, args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "qc.json")))
            {
                Console.WriteLine("Serving QC data at " + server.listener.Prefixes.First());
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
                    var answer = Answer(context.Request, response);
                    if (answer != null)
                        JsonSerializer.Serialize(response.OutputStream, answer);
                }
            }
        }

        private JsonNode Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            var path = request.Url.AbsolutePath.Trim('/').Split('/');
            if (request.HttpMethod == "POST" && path[0] == "Token")
                return Login(request, response);

            var authorization = request.Headers["Authorization"] ?? string.Empty;
            if (!authorization.StartsWith("Bearer ", StringComparison.Ordinal) || !tokens.TryGetValue(authorization.Substring(7), out var expires) || expires < DateTime.Now)
            {
                response.StatusCode = (int)HttpStatusCode.Unauthorized;
                return null;
            }

            JsonNode answer = null;
            if (request.HttpMethod == "GET" && path.Length >= 2 && path[0] == "api")
            {
                if (path[1] == "QCItems" && path.Length == 3 && path[2] == "GetItems")
                    answer = new JsonArray(data["Items"].AsArray().Where(x => Matches(x, "TradeID", request.QueryString["tradeID"]) && Matches(x, "PhaseID", request.QueryString["phaseID"])).Select(x => x.DeepClone()).ToArray());
                else if (path[1] == "QCTrades" || path[1] == "QCPhases" || path[1] == "QCItems")
                {
                    var list = data[path[1].Substring(2)].AsArray();
                    answer = path.Length == 2 ? list.DeepClone() : list.FirstOrDefault(x => Matches(x, "ID", path[2]))?.DeepClone();
                }
            }
            if (answer == null)
                response.StatusCode = (int)HttpStatusCode.NotFound;
            return answer;
        }

        /// <summary>
        /// A password grant of a user of the data file gives a new token; anything else an OAuth
        /// error.
        /// </summary>
        private JsonNode Login(HttpListenerRequest request, HttpListenerResponse response)
        {
            string body;
            using (var reader = new StreamReader(request.InputStream))
                body = reader.ReadToEnd();
            var form = body.Split('&').Select(x => x.Split('=', 2)).ToDictionary(x => WebUtility.UrlDecode(x[0]), x => x.Length > 1 ? WebUtility.UrlDecode(x[1]) : string.Empty);
            form.TryGetValue("userName", out var userName);
            form.TryGetValue("password", out var password);
            if (!form.TryGetValue("grant_type", out var grant) || grant != "password"
                || !data["Users"].AsArray().Any(x => (string)x["UserName"] == userName && (string)x["Password"] == password))
            {
                response.StatusCode = (int)HttpStatusCode.BadRequest;
                return new JsonObject { ["error"] = "invalid_grant", ["error_description"] = "The user name or password is incorrect." };
            }

            var token = Guid.NewGuid().ToString("N");
            var issued = DateTime.Now;
            tokens[token] = issued + TokenLifetime;
            return new JsonObject
            {
                ["access_token"] = token,
                ["token_type"] = "bearer",
                ["expires_in"] = (int)TokenLifetime.TotalSeconds,
                ["userName"] = userName,
                [".issued"] = issued.ToString("o"),
                [".expires"] = (issued + TokenLifetime).ToString("o")
            };
        }

        /// <summary>A blank value matches every entry</summary>
        private static bool Matches(JsonNode entry, string property, string value)
        {
            return string.IsNullOrEmpty(value) || (Guid.TryParse(value, out var id) && Guid.TryParse((string)entry[property], out var own) && id == own);
        }
    }
}
