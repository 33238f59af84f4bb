// Stand-in for the licence server, which is not in this repository: on 127.0.0.1 it answers every
// call of CMS.Controllers.License.LicenseController (api/SyncAPI/Synchronize,
// api/LicenseAPI/Activate, api/LicenseAPI/GetTrial) with a refusal, so that no licence is ever
// granted here.
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace LicenseServer
{
    /// <summary>
    /// Refuses every request at http://127.0.0.1:port/api/ with 403 and a message.
    /// </summary>
    public class LicenseServer : IDisposable
    {
        /// <summary>The message of every refusal</summary>
        public const string Refusal = "This licence server grants no licence.";

        private readonly HttpListener listener = new HttpListener();

        /// <summary>Starts answering on the port</summary>
        public LicenseServer(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/api/");
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Runs until stopped: LicenseServer [port] (8090 by default)</summary>
        public static void Main(string[] args)
        {
            using (var server = new LicenseServer(args.Length > 0 ? int.Parse(args[0]) : 8090))
            {
                Console.WriteLine("Refusing licences at " + server.listener.Prefixes.First());
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>Stops answering</summary>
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
                    var body = Encoding.UTF8.GetBytes("{\"Message\":\"" + Refusal + "\"}");
                    response.StatusCode = (int)HttpStatusCode.Forbidden;
                    response.ContentType = "application/json";
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }
        }
    }
}
