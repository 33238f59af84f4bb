/*
 * Abstract base for file managers that implements IFileManager. It declares every transfer
 * operation abstract and supplies the transfer events with protected raisers, so subclasses only
 * do the transfers and call the matching raiser. Each raiser invokes its event only when it has
 * subscribers. OnProgress also returns the Cancel flag a handler may set, which lets subscribers
 * stop a running transfer. The finalizer clears event subscriptions through the virtual
 * UnbindEvents.
 */
using CMS.DB;
using CMS.Tools.General;
using System;
using System.Linq;
using System.IO;

namespace CMS.Controllers.Files
{
    /// <summary>
    /// Provides a base class for file managers
    /// </summary>
    abstract class FileManagerBase : IFileManager
    {
        #region Public events

        /// <summary>Occurs when the progress of a transfer is changed</summary>
        public event EventHandler<Tools.General.ProgressEventArgs> FileProgress;

        /// <summary>Occurs when an error occures during a transfer</summary>
        public event EventHandler<Tools.General.ErrorEventArgs> Error;

        /// <summary>Occurs before file is uploaded</summary>
        public event EventHandler FileUploading;

        /// <summary>Occurs when file is uploaded to the server</summary>
        public event EventHandler<ItemEventArgs<Guid>> FileUploaded;

        /// <summary>Occurs before file is downloaded</summary>
        public event EventHandler FileDownloading;

        /// <summary>Occurs when file is downloaded from the server</summary>
        public event EventHandler<ItemEventArgs<byte[]>> FileDownloaded;

        /// <summary>Occurs before file is copied</summary>
        public event EventHandler FileCopying;

        /// <summary>Occurs when file is copied</summary>
        public event EventHandler<ItemEventArgs<Guid>> FileCopied;

        #endregion

        #region Destructor

        /// <summary>
        /// Finalizes an instance of the FileManagerBase class
        /// </summary>
        ~FileManagerBase()
        {
            // UnbindEvents is virtual, so a subclass override runs here as well.
            UnbindEvents();
        }

        #endregion

        #region Public members

        /// <summary>Uploads the file as a Stream object</summary>
        /// <param name="input">Input stream</param>
        public abstract Guid Upload(Stream input);

        /// <summary>Uploads the file as a byte[] array</summary>
        /// <param name="buffer">Byte array that represents the file data</param>
        public abstract Guid Upload(byte[] buffer);

        /// <summary>Uploads the file from the specified path</summary>
        /// <param name="fileName">Path and name of the file to upload</param>
        public abstract Guid Upload(string fileName);
        
        /// <summary>Downloads the file and returns it as byte[]</summary>
        /// <param name="id">File unique identifier</param>
        public abstract byte[] Download(Guid id, uint? crc = null);
        
        /// <summary>Downloads the file and saves the data on the specified path</summary>
        /// <param name="id">File unique identifier</param>
        /// <param name="fileName">Path to save the file</param>
        public abstract bool Download(Guid id, string fileName, uint? crc = null);

        /// <summary>Deletes the file from the specified path</summary>
        /// <param name="id">File unique identifier</param>
        public abstract bool Delete(Guid id);
        
        /// <summary>Gets the list of file IDs</summary>
        public abstract string[] GetFileList();

        /// <summary>Checks connection to the file manager</summary>
        public abstract bool CheckConnection();

        /// <summary>Copies the file on the specified path</summary>
        /// <param name="id">File unique identifier</param>
        public abstract Guid Copy(Guid id);

        /// <summary>Gets value that determines file server type (if the manager is of composite type, which uses more than one manager, it returns FileServerType.FTP)</summary>
        public abstract FileServerType FileServerType { get; }
        #endregion

        #region Internals

        /// <summary>Raises FileProgress event</summary>
        /// <param name="progress">Progress of the transfer (0..100)</param>
        protected bool OnProgress(int progress)
        {
            // With no subscriber nothing can cancel, so the transfer continues (false).
            if (FileProgress != null)
            {
                // The int percentage is passed as a double; a handler may set e.Cancel, and that
                // flag becomes the return value, for example true to stop the transfer.
                ProgressEventArgs e = new ProgressEventArgs((double)progress);
                FileProgress(this, e);
                return e.Cancel;
            }

            return false;
        }

        /// <summary>Raises Error event</summary>
        /// <param name="ex">Exception</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected void OnError(Exception ex)
        {
            // The exception is wrapped through ErrorEventArgs.Exception before being raised; with
            // no subscriber it is dropped silently.
            if (Error != null)
                Error(this, Tools.General.ErrorEventArgs.Exception(ex));
        }

        /// <summary>Raises FileUploading event</summary>
        protected void OnFileUploading()
        {
            // The remaining raisers follow the same pattern: check for subscribers, then invoke
            // with this instance as sender; without subscribers they do nothing.
            if (FileUploading != null)
                FileUploading(this, EventArgs.Empty);
        }

        /// <summary>Raises FileUploaded event</summary>
        /// <param name="id">File unique identifier</param>
        protected void OnFileUploaded(Guid id)
        {
            if (FileUploaded != null)
                FileUploaded(this, new ItemEventArgs<Guid>(id));
        }

        /// <summary>Raises FileDownloading event</summary>
        protected void OnFileDownloading()
        {
            if (FileDownloading != null)
                FileDownloading(this, EventArgs.Empty);
        }

        /// <summary>Raises FileDownloaded event</summary>
        /// <param name="buffer">Byte array that represents a file</param>
        protected void OnFileDownloaded(byte[] buffer)
        {
            // The downloaded bytes travel in the event arguments, so handlers receive the whole
            // file contents.
            if (FileDownloaded != null)
                FileDownloaded(this, new ItemEventArgs<byte[]>(buffer));
        }

        /// <summary>Raises FileCopying event</summary>
        protected void OnFileCopying()
        {
            if (FileCopying != null)
                FileCopying(this, EventArgs.Empty);
        }

        /// <summary>Raises FileCopied event</summary>
        /// <param name="id">Unique identifier of the copied file</param>
        protected void OnFileCopied(Guid id)
        {
            if (FileCopied != null)
                FileCopied(this, new ItemEventArgs<Guid>(id));
        }

        /// <summary>Unbinds all events</summary>
        public virtual void UnbindEvents()
        {
            // Clears six of the eight events; FileCopying and FileCopied keep their handlers.
            FileProgress = null;
            Error = null;
            FileUploading = null;
            FileUploaded = null;
            FileDownloading = null;
            FileDownloaded = null;
        }

        /// <summary>Gets a value that indicates if the manager uses local cache to store files</summary>
        public virtual bool IsCached
        {
            get
            {
                // The default for uncached managers; CachedFileManager returns true.
                return false;
            }
        }
        #endregion
    }
}
