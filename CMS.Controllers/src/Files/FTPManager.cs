using CMS.DB;
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace CMS.Controllers.Files
{
    /// <summary>
    /// Represents a file manager that keeps the files on an FTP server, each named by its id
    /// </summary>
    class FTPManager : StorageFileManager
    {
        private readonly string server;
        private readonly int port;
        private readonly NetworkCredential credential;

        /// <summary>Creates a new instance of FTPManager class</summary>
        /// <param name="server">Host name of the FTP server</param>
        /// <param name="port">Port of the FTP server</param>
        /// <param name="user">User name</param>
        /// <param name="password">Password</param>
        public FTPManager(string server, int port, string user, string password)
        {
            this.server = server;
            this.port = port;
            credential = new NetworkCredential(user, password);
        }

        /// <summary>Gets value that determines file server type</summary>
        public override FileServerType FileServerType => FileServerType.FTP;

        /// <summary>Gets the list of file IDs</summary>
        public override string[] GetFileList()
        {
            using (var reader = new StreamReader(Send(null, WebRequestMethods.Ftp.ListDirectory, null).GetResponseStream()))
            {
                return reader.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(Path.GetFileName).ToArray();
            }
        }

        protected override void Write(Guid id, byte[] buffer)
        {
            Send(id, WebRequestMethods.Ftp.UploadFile, buffer).Dispose();
        }

        protected override byte[] Read(Guid id)
        {
            using (var response = Send(id, WebRequestMethods.Ftp.DownloadFile, null))
            using (var buffer = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        protected override void Remove(Guid id)
        {
            Send(id, WebRequestMethods.Ftp.DeleteFile, null).Dispose();
        }

        private FtpWebResponse Send(Guid? id, string method, byte[] content)
        {
#pragma warning disable SYSLIB0014 // .NET's FTP client
            var request = (FtpWebRequest)WebRequest.Create(new UriBuilder("ftp", server, port, id?.ToString() ?? "").Uri);
#pragma warning restore SYSLIB0014
            request.Method = method;
            request.Credentials = credential;
            if (content != null)
            {
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(content, 0, content.Length);
                }
            }
            return (FtpWebResponse)request.GetResponse();
        }
    }
}
