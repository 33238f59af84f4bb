using CMS.DB;
using Newtonsoft.Json;
using System;
using System.Net.Http;

namespace CMS.Controllers.Files
{
    /// <summary>
    /// Represents a file manager that keeps the files on the suite's file web service: GET, PUT and
    /// DELETE on files/{id}, and GET on files for the list of IDs (JSON)
    /// </summary>
    class WebServiceManager : StorageFileManager
    {
        private readonly HttpClient client;

        /// <summary>Creates a new instance of WebServiceManager class</summary>
        /// <param name="uri">Address of the web service</param>
        /// <param name="port">Port of the web service</param>
        public WebServiceManager(string uri, int port)
        {
            client = new HttpClient { BaseAddress = new UriBuilder(uri) { Port = port, Path = new UriBuilder(uri).Path.TrimEnd('/') + "/files/" }.Uri };
        }

        /// <summary>Gets value that determines file server type</summary>
        public override FileServerType FileServerType => FileServerType.WebService;

        /// <summary>Gets the list of file IDs</summary>
        public override string[] GetFileList()
        {
            return JsonConvert.DeserializeObject<string[]>(client.GetStringAsync("").Result);
        }

        protected override void Write(Guid id, byte[] buffer)
        {
            client.PutAsync(id.ToString(), new ByteArrayContent(buffer)).Result.EnsureSuccessStatusCode();
        }

        protected override byte[] Read(Guid id)
        {
            return client.GetByteArrayAsync(id.ToString()).Result;
        }

        protected override void Remove(Guid id)
        {
            client.DeleteAsync(id.ToString()).Result.EnsureSuccessStatusCode();
        }
    }
}
