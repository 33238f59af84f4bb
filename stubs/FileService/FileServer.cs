// Stand-in for the suite's own file web service, which is not in this repository: it keeps each
// file under its id in a folder and speaks the protocol of CMS.Controllers.Files.WebServiceManager
// on 127.0.0.1 (GET files: JSON array of the ids; GET, PUT and DELETE files/{id}).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace FileService
{
    /// <summary>
    /// Serves the files of one folder at http://127.0.0.1:port/files/
    /// </summary>
    public class FileServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;

        /// <summary>Starts serving the folder on the port</summary>
        public FileServer(int port, string folder)
        {
            this.folder = Directory.CreateDirectory(folder).FullName;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/files/");
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Runs until stopped: FileService [port] [folder] (8080 and ./files by default)</summary>
        public static void Main(string[] args)
        {
            using (var server = new FileServer(args.Length > 0 ? int.Parse(args[0]) : 8080, args.Length > 1 ? args[1] : "files"))
            {
                Console.WriteLine("Serving " + server.folder + " at " + server.listener.Prefixes.First());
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
                    Answer(context.Request, response);
                }
            }
        }

        private void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string id = request.Url.AbsolutePath.Substring("/files".Length).Trim('/');
            string path = Path.Combine(folder, id);

            if (id.Length == 0 && request.HttpMethod == "GET")
                JsonSerializer.Serialize(response.OutputStream, Directory.GetFiles(folder).Select(Path.GetFileName).ToArray());
            else if (!Guid.TryParse(id, out _))
                response.StatusCode = (int)HttpStatusCode.BadRequest;
            else if (request.HttpMethod == "PUT")
            {
                using (var file = File.Create(path))
                    request.InputStream.CopyTo(file);
            }
            else if (!File.Exists(path))
                response.StatusCode = (int)HttpStatusCode.NotFound;
            else if (request.HttpMethod == "GET")
            {
                using (var file = File.OpenRead(path))
                    file.CopyTo(response.OutputStream);
            }
            else if (request.HttpMethod == "DELETE")
                File.Delete(path);
            else
                response.StatusCode = (int)HttpStatusCode.MethodNotAllowed;
        }
    }
}
