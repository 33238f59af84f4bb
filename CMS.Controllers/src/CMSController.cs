/*
 * Adds file storage to the database controller: files are uploaded, copied, downloaded and deleted
 * through one static file manager taken from FileManagerFactory, and its events are relayed
 * through this controller's own events while eventsEnabled is set. Attachment uploads are recorded
 * in UploadedFiles so that RevertChanges can delete them from storage. Attachment deletions only
 * queue the stored file's GUID in FilesToDelete, and SaveChanges deletes those files before saving
 * the database. Both lists are set to null once they have been processed, and their getters create
 * a new empty list on the next access.
 */
using CMS.Controllers.Configuration;
using CMS.Controllers.Files;
using CMS.Log;
using CMS.Model;
using CMS.Tools.Drawing;
using CMS.Tools.General;
using CMS.WPF.Drawing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace CMS.Controllers
{
    public abstract class CMSController : DBControllerBase<CMSContext>
    {
        public event EventHandler FileUploading;

        public event EventHandler<ItemEventArgs<Guid>> FileUploaded;

        public event EventHandler FileDownloading;

        public event EventHandler FileDownloaded;

        public event EventHandler<ProgressEventArgs> FileProgress;

        protected CMSController()
            : this(null)
        {
        }

        protected CMSController(ConnectionManager connectionManager)
            : base(connectionManager)
        {
            uploadedFiles = new List<Guid>();
            filesToDelete = new List<Guid>();
            // The field is static and is assigned only while it is null, so the handlers below are
            // attached once, when the field is first set, and they forward to the instance that
            // set it. If the factory returns null, the next constructor tries again.
            if (fileManager == null)
            {
                fileManager = FileManagerFactory.Instance.FileManager;
                if (fileManager != null)
                {
                    fileManager.FileUploading += (sender, e) =>
                    {
                        if (eventsEnabled && FileUploading != null)
                        {
                            FileUploading.Invoke(this, e);
                        }
                    };
                    fileManager.FileUploaded += (sender, e) =>
                    {
                        if (eventsEnabled && FileUploaded != null)
                        {
                            FileUploaded.Invoke(this, e);
                        }
                    };
                    fileManager.FileDownloading += (sender, e) =>
                    {
                        if (eventsEnabled && FileDownloading != null)
                        {
                            FileDownloading.Invoke(this, e);
                        }
                    };
                    fileManager.FileDownloaded += (sender, e) =>
                    {
                        if (eventsEnabled && FileDownloaded != null)
                        {
                            FileDownloaded.Invoke(this, e);
                        }
                    };
                    fileManager.FileProgress += (sender, e) =>
                    {
                        if (eventsEnabled && FileProgress != null)
                        {
                            FileProgress.Invoke(this, e);
                        }
                    };
                    fileManager.Error += (sender, e) =>
                    {
                        if (eventsEnabled)
                        {
                            OnDataError(e.ErrorException);
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Queued files are deleted before the database save and whatever its outcome. Saving and
        /// Saved are raised even when the save returns false. A successful save keeps the uploads,
        /// so a later revert no longer deletes them.
        /// </summary>
        public override bool SaveChanges()
        {
            OnSaving();
            DeleteFiles();
            var result = base.SaveChanges();
            if (result)
            {
                uploadedFiles = null;
            }
            OnSaved();
            return result;
        }

        /// <summary>
        /// The handlers attached to the static file manager stay in place; after this call they
        /// find these events null and forward nothing.
        /// </summary>
        public override void UnregisterEvents()
        {
            base.UnregisterEvents();
            FileUploading = null;
            FileDownloaded = null;
            FileUploaded = null;
            FileDownloading = null;
            FileProgress = null;
        }

        /// <summary>
        /// Reverts the context's edits, then deletes every stored file recorded since the last save
        /// or revert and discards the list. Files queued for deletion are kept, as their items are
        /// restored.
        /// </summary>
        public override void RevertChanges()
        {
            base.RevertChanges();
            filesToDelete = null;
            if (UploadedFiles.Count > 0)
            {
                foreach (var id in UploadedFiles)
                {
                    // A failed delete does not stop the loop, and the whole list is discarded
                    // afterwards either way.
                    fileManager.Delete(id);
                }
                uploadedFiles = null;
            }
        }

        /// <summary>
        /// Subscribers are cleared whether or not disposing is true; the base then disposes the
        /// context. When disposing is true the base clears them a second time, which has no further
        /// effect.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            UnregisterEvents();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Static, so every CMSController instance and subclass in the process shares one file
        /// manager.
        /// </summary>
        private static IFileManager fileManager;
        /// <summary>
        /// GUIDs of attachment uploads made since the last successful save or revert; RevertChanges
        /// deletes these files.
        /// </summary>
        private List<Guid> uploadedFiles;
        /// <summary>
        /// GUIDs of stored files whose attachments were deleted; DeleteFiles removes them at the
        /// next SaveChanges.
        /// </summary>
        private List<Guid> filesToDelete;

        /// <summary>
        /// Lazy creation is needed because SaveChanges, RevertChanges and DeleteFiles set the
        /// backing fields to null.
        /// </summary>
        protected List<Guid> UploadedFiles
        {
            get
            {
                if (uploadedFiles == null)
                {
                    uploadedFiles = new List<Guid>();
                }
                return uploadedFiles;
            }
        }

        protected List<Guid> FilesToDelete
        {
            get
            {
                if (filesToDelete == null)
                {
                    filesToDelete = new List<Guid>();
                }
                return filesToDelete;
            }
        }

        /// <summary>
        /// Unlike AddFileAttachment and DeleteFileAttachment, these wrappers record nothing in
        /// UploadedFiles or FilesToDelete, so RevertChanges and SaveChanges never act on files
        /// handled here.
        /// </summary>
        protected bool DeleteFile(Guid id)
        {
            return fileManager.Delete(id);
        }

        protected Guid CopyFile(Guid id)
        {
            return fileManager.Copy(id);
        }

        protected Guid UploadFile(Stream stream)
        {
            return fileManager.Upload(stream);
        }

        /// <summary>
        /// Guid.Empty from the manager means the upload failed, and the method then returns null.
        /// On success the result is an ImageData that carries only ID and CRC, leaving FileName and
        /// FileSize to the caller, and FileUploaded is raised directly on this controller.
        /// </summary>
        protected FileData UploadFile(byte[] array)
        {
            var id = fileManager.Upload(array);
            if (id != Guid.Empty)
            {
                ImageData imageData = new ImageData();
                imageData.ID = id;
                imageData.CRC = CMS.Controllers.Files.CRC.GetChecksum(array);
                FileUploaded?.Invoke(this, new ItemEventArgs<Guid>(id));
                return imageData;
            }
            return null;
        }

        /// <summary>
        /// Returns null when the file does not exist or the upload fails.
        /// </summary>
        protected FileData UploadFile(string fileName)
        {
            FileInfo file = new FileInfo(fileName);
            if (file.Exists)
            {
                var array = File.ReadAllBytes(fileName);
                if (array != null)
                {
                    var FileData = UploadFile(array);
                    if (FileData != null)
                    {
                        FileData.FileName = fileName;
                        // Whole kibibytes, truncated: a 1500-byte file gives 1 and a 1000-byte
                        // file gives 0.
                        FileData.FileSize = (int)(file.Length / 1024);
                    }
                    return FileData;
                }
            }
            return null;
        }

        /// <summary>
        /// Scales the image against a maxResolution by maxResolution bound with KeepRatio,
        /// re-encodes it as JPEG and uploads the JPEG bytes. Width, height, DPI, FileSize and CRC
        /// all describe the encoded JPEG, not the source file. Returns null when the file is
        /// missing, encoding yields no bytes or the upload fails.
        /// </summary>
        protected CMS.Controllers.Files.ImageData UploadImageFile(string fileName, int maxResolution)
        {
            if (File.Exists(fileName))
            {
                // The using declarations dispose both images when the method ends; the bitmap
                // source is built from the resized image before that happens.
                using var original = System.Drawing.Image.FromFile(fileName);
                using var image = CMS.Tools.Drawing.Images.ChangeSize(original, maxResolution, maxResolution, CMS.Tools.Drawing.Images.ImageResizeOptions.KeepRatio, CMS.Tools.Drawing.Images.ImageQualityOptions.None);
                var bitmap = CMS.WPF.Drawing.Images.ConvertImageToBitmapSource(image, System.Drawing.Imaging.ImageFormat.Jpeg);
                var array = CMS.WPF.Drawing.Images.SaveImage(bitmap, CMS.WPF.Drawing.Images.BitmapSourceFormat.JPEG);
                if (array != null)
                {
                    var id = fileManager.Upload(array);
                    if (id != Guid.Empty)
                    {
                        FileUploaded?.Invoke(this, new ItemEventArgs<Guid>(id));
                        ImageData imageData = new ImageData();
                        imageData.ID = id;
                        imageData.FileName = fileName;
                        imageData.FileSize = array.Length / 1024;
                        imageData.Width = bitmap.PixelWidth;
                        imageData.Height = bitmap.PixelHeight;
                        // Convert.ToInt32 rounds the double DPI to the nearest integer and breaks
                        // ties toward the even value, so 95.5 gives 96 and 96.5 also gives 96.
                        imageData.HorizontalResolution = Convert.ToInt32(bitmap.DpiX);
                        imageData.VerticalResolution = Convert.ToInt32(bitmap.DpiY);
                        imageData.CRC = CMS.Controllers.Files.CRC.GetChecksum(array);
                        return imageData;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the stored file to fileName; the optional crc is passed to the file manager
        /// unchanged.
        /// </summary>
        protected void DownloadFile(Guid id, string fileName, uint? crc = null)
        {
            fileManager.Download(id, fileName, crc);
        }

        protected byte[] DownloadFile(Guid id, uint? crc = null)
        {
            // An empty id returns null without contacting the file manager.
            if (id == Guid.Empty)
            {
                return null;
            }
            var array = fileManager.Download(id, crc);
            return array;
        }

        /// <summary>
        /// Uploads the file and adds an attachment for it to the collection; null when the upload
        /// fails. The upload is recorded in UploadedFiles, so reverting deletes it again.
        /// </summary>
        protected U AddFileAttachment<U>(ICollection<U> attachments, string fileName) where U : class, IFileAttachment, new()
        {
            var data = UploadFile(fileName);
            if (data == null)
            {
                return null;
            }
            // Recorded only after a successful upload, so a null result leaves UploadedFiles
            // unchanged.
            UploadedFiles.Add(data.ID);
            var attachment = new U();
            attachment.AddAttachmentData(fileName, data.ID, data.CRC);
            attachments.Add(attachment);
            return attachment;
        }

        /// <summary>
        /// Queues the attachment's stored file in FilesToDelete and deletes the attachment.
        /// </summary>
        protected void DeleteFileAttachment<U>(U attachment, System.Data.Entity.DbSet<U> collection) where U : class, IFileAttachment
        {
            // GUID is nullable; an attachment without a stored file is deleted without queuing
            // anything.
            if (attachment.GUID != null)
            {
                FilesToDelete.Add(attachment.GUID.Value);
            }
            // If the attachment was added in this session, DeleteItem removes it from the set
            // instead of marking it deleted. Its GUID is then in both UploadedFiles and
            // FilesToDelete.
            DeleteItem(attachment, collection);
        }

        /// <summary>
        /// Deletes each queued file, logging every GUID at Detailed level, and then discards the
        /// queue. An empty queue only writes a log line.
        /// </summary>
        private void DeleteFiles()
        {
            if (FilesToDelete.Count > 0)
            {
                foreach (var id in FilesToDelete)
                {
                    LogBook.Instance.Add("CMSController: Deleting file " + id.ToString(), LogDetail.Detailed);
                    fileManager.Delete(id);
                }
                filesToDelete = null;
                return;
            }
            LogBook.Instance.Add("CMSController: No files to delete.", LogDetail.Detailed);
        }

    }
}
