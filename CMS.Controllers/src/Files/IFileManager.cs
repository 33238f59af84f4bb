using System;
using CMS.DB;
using CMS.Tools.General;

namespace CMS.Controllers.Files
{
    /// <summary>
    /// Stores files under Guid ids; the upload and copy methods return the new id that download and
    /// delete take.
    /// </summary>
    public interface IFileManager
    {
        /// <summary>
        /// Occurs when file upload or download is in progress
        /// </summary>
        event EventHandler<ProgressEventArgs> FileProgress;

        /// <summary>
        /// Occurs when file error occurs
        /// </summary>
        event EventHandler<ErrorEventArgs> Error;

        /// <summary>
        /// Occurs when file upload is started
        /// </summary>
        event EventHandler FileUploading;

        /// <summary>
        /// Occurs when file uploaded successfully
        /// </summary>
        event EventHandler<ItemEventArgs<Guid>> FileUploaded;

        /// <summary>
        /// Occurs when file download is started
        /// </summary>
        event EventHandler FileDownloading;

        /// <summary>
        /// Occurs when file downloaded successfully
        /// </summary>
        event EventHandler<ItemEventArgs<byte[]>> FileDownloaded;

        /// <summary>
        /// Occurs when file copy is started
        /// </summary>
        event EventHandler FileCopying;

        /// <summary>
        /// Occurs when file copied successfully
        /// </summary>
        event EventHandler<ItemEventArgs<Guid>> FileCopied;

        /// <summary>
        /// Removes event handlers
        /// </summary>
        void UnbindEvents();

        /// <summary>Uploads specified file</summary>
        Guid Upload(System.IO.Stream input);

        /// <summary>Uploads specified file</summary>
        Guid Upload(byte[] buffer);

        /// <summary>Uploads specified file</summary>
        Guid Upload(string fileName);

        /// <summary>
        /// crc is optional; when given, it is checked against the downloaded content.
        /// </summary>
        byte[] Download(Guid id, uint? crc = null);

        /// <summary>
        /// Writes the file to fileName and returns whether the download succeeded.
        /// </summary>
        bool Download(Guid id, string fileName, uint? crc = null);

        /// <summary>
        /// Returns the Guid of the new copy, which differs from the source id.
        /// </summary>
        Guid Copy(Guid id);

        /// <summary>
        /// Returns whether the file was deleted.
        /// </summary>
        bool Delete(Guid id);

        string[] GetFileList();

        /// <summary>
        /// Returns whether the file server can be reached.
        /// </summary>
        bool CheckConnection();

        FileServerType FileServerType { get; }

        /// <summary>
        /// Tells whether downloads are served from a local cache.
        /// </summary>
        bool IsCached { get; }
    }
}
