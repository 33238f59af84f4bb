/*
 * Wraps another file manager and keeps a local copy of each transferred file in the configured
 * cache folder, named by the file's Guid. A Guid-to-checksum index, loaded from CacheInfo.json at
 * construction and written back only in the finalizer, records the checksum of each local copy. A
 * download is served from disk only when the caller passes a checksum that equals the recorded one
 * and the local file exists; otherwise the wrapped manager fetches the file and the copy and index
 * are refreshed. Uploads go to the wrapped manager first, and the bytes are then cached under the
 * id it returns. The wrapped manager's events are re-raised as this manager's own, so callers
 * subscribe only here.
 */
using CMS.DB;
using CMS.Model;
using CMS.Tools.Security;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace CMS.Controllers.Files
{
    /// <summary>
    /// Represents a file manager that caches files in the client's local file system
    /// </summary>
    class CachedFileManager : FileManagerBase
    {
        /// <summary>
        /// The manager that performs the real transfers; every server operation is delegated to it.
        /// </summary>
        private IFileManager uncachedManager;
        private string path;
        private string cacheFileName;
        /// <summary>
        /// Checksums are stored as double while CRC values are uint; the comparison converts the
        /// uint to double, which is exact for every uint value.
        /// </summary>
        private Dictionary<Guid, double> cacheInfo;

        /// <summary>Creates a new instance of CachedFileManager class</summary>
        public CachedFileManager(IFileManager uncachedManager)
        {
            this.uncachedManager = uncachedManager;

            // Each wrapped event is re-raised from this instance, so subscribers see this manager
            // as the sender.
            uncachedManager.Error += (s, e) => { OnError(e.ErrorException); };
            uncachedManager.FileCopied += (s, e) => { OnFileCopied(e.Item); };
            uncachedManager.FileCopying += (s, e) => { OnFileCopying(); };
            uncachedManager.FileDownloaded += (s, e) => { OnFileDownloaded(e.Item); };
            uncachedManager.FileDownloading += (s, e) => { OnFileDownloading(); };
            // The value returned by OnProgress is written back to e.Cancel, so a subscriber that
            // cancels here also cancels the wrapped transfer.
            uncachedManager.FileProgress += (s, e) => { e.Cancel = OnProgress(Convert.ToInt32(e.Progress)); };
            uncachedManager.FileUploaded += (s, e) => { OnFileUploaded(e.Item); };
            uncachedManager.FileUploading += (s, e) => { OnFileUploading(); };

            // Must run before any other member is used: it sets path, cacheFileName and cacheInfo,
            // which every transfer method reads.
            Initialize();
        }

        #region Destructor

        /// <summary>
        /// Finalizes an instance of the CachedFileManager class
        /// </summary>
        ~CachedFileManager()
        {
            // This is the only place the index is saved, so entries added during the session reach
            // disk only when the object is finalized.
            WriteCacheInfo();
            uncachedManager = null;
            cacheInfo = null;
        }

        #endregion

        /// <summary>Checks connection to the file manager</summary>
        public override bool CheckConnection()
        {
            return uncachedManager.CheckConnection();
        }

        /// <summary>Copies the file on the specified path</summary>
        /// <param name="id">File unique identifier</param>
        public override Guid Copy(Guid id)
        {
            // Only the index entry is dropped; the local file stays, but a later checksum-based
            // download of this id will go to the server.
            if (cacheInfo.ContainsKey(id))
                cacheInfo.Remove(id);
            
            return uncachedManager.Copy(id);
        }

        /// <summary>Deletes the file from the specified path</summary>
        /// <param name="id">File unique identifier</param>
        public override bool Delete(Guid id)
        {
            // The local copy and index entry are removed only after the server delete succeeds; on
            // false the cache is left untouched.
            if(uncachedManager.Delete(id))
            {
                string file = Path.Combine(path, id.ToString());
                if (File.Exists(file))
                    File.Delete(file);

                if (cacheInfo.ContainsKey(id))
                    cacheInfo.Remove(id);

                return true;
            }

            return false;
        }

        /// <summary>Downloads the file and returns it as byte[]</summary>
        /// <param name="id">File unique identifier</param>
        public override byte[] Download(Guid id, uint? crc = null)
        {
            string file = Path.Combine(path, id.ToString());

            // A null crc always goes to the server. Example: crc 12345 with cacheInfo[id] = 12345
            // and the file present returns the local bytes without a server call.
            if (crc.HasValue && cacheInfo.ContainsKey(id) && cacheInfo[id] == crc.Value && File.Exists(file))
                return File.ReadAllBytes(file);

            byte[] buffer = uncachedManager.Download(id);
            // Overwrites the local copy and records its checksum, so the next call passing that
            // checksum is served from disk.
            File.WriteAllBytes(file, buffer);
            cacheInfo[id] = CRC.GetChecksum(buffer);
            return buffer;
        }

        /// <summary>Downloads the file and saves the data on the specified path</summary>
        /// <param name="id">File unique identifier</param>
        /// <param name="fileName">Path to save the file</param>
        public override bool Download(Guid id, string fileName, uint? crc = null)
        {
            string file = Path.Combine(path, id.ToString());

            // Same hit test as the byte[] overload; the result is copied to fileName, and any copy
            // failure returns false.
            if (crc.HasValue && cacheInfo.ContainsKey(id) && cacheInfo[id] == crc.Value && File.Exists(file))
            {
                try
                {
                    File.Copy(file, fileName);
                    return true;
                }
                catch
                {
                    return false;
                }
            }

            // Any failure while downloading, writing the cache or copying to fileName is caught
            // and reported as false instead of throwing.
            try
            {
                byte[] buffer = uncachedManager.Download(id);
                File.WriteAllBytes(file, buffer);
                cacheInfo[id] = CRC.GetChecksum(buffer);
                File.Copy(file, fileName);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Gets the list of file IDs</summary>
        public override string[] GetFileList()
        {
            return uncachedManager.GetFileList();
        }

        /// <summary>Uploads the file from the specified path</summary>
        /// <param name="fileName">Path and name of the file to upload</param>
        public override Guid Upload(string fileName)
        {
            // The whole file is read into memory and then goes through the byte[] path, so it is
            // cached the same way.
            byte[] buffer = File.ReadAllBytes(fileName);
            return Upload(buffer);
        }

        /// <summary>Uploads the file as a byte[] array</summary>
        /// <param name="buffer">Byte array that represents the file data</param>
        public override Guid Upload(byte[] buffer)
        {
            Guid id = uncachedManager.Upload(buffer);

            // Guid.Empty is treated as a failed upload, and the method throws before anything is
            // written to the cache.
            if (id == Guid.Empty)
                throw new Exception("Cannot upload file.");

            string file = Path.Combine(path, id.ToString());
            if (File.Exists(file))
                File.Delete(file);

            File.WriteAllBytes(file, buffer);
            cacheInfo[id] = CRC.GetChecksum(buffer);

            return id;
        }

        /// <summary>Uploads the file as a Stream object</summary>
        /// <param name="input">Input stream</param>
        public override Guid Upload(Stream input)
        {
            // The wrapped upload reads the stream first; it is then rewound to 0 and read again to
            // fill the cache, so the stream must be seekable.
            Guid id = uncachedManager.Upload(input);
            input.Position = 0;

            using (var output = new MemoryStream())
            {
                input.CopyTo(output);
                byte[] buffer = output.ToArray();
                string file = Path.Combine(path, id.ToString());
                if (File.Exists(file))
                    File.Delete(file);

                File.WriteAllBytes(file, buffer);
                cacheInfo[id] = CRC.GetChecksum(buffer);
            }

            return id;
        }

        /// <summary>Gets value that determines file server type (if the manager is of composite type, which uses more than one manager, it returns FileServerType.FTP)</summary>
        public override FileServerType FileServerType
        {
            get { return uncachedManager.FileServerType; }
        }

        /// <summary>Gets a value that indicates if the manager uses local cache to store files</summary>
        public override bool IsCached
        {
            get
            {
                // Always true here; the base class reports false.
                return true;
            }
        }

        #region Internals

        /// <summary>
        /// Initializes cached file manager
        /// </summary>
        private void Initialize()
        {
            // The cache folder comes from the program settings and is used both for file copies
            // and for the index file.
            path = ProgramSettingsHelper.Settings.FileCachePath;
            CreatePathIfNotExists(path);
            cacheFileName = Path.Combine(path, "CacheInfo.json");

            // Without an index file the cache starts empty, so no download is served from disk
            // until it has been fetched once.
            if (File.Exists(cacheFileName))
            {
                string json = File.ReadAllText(cacheFileName);
                cacheInfo = JsonConvert.DeserializeObject<Dictionary<Guid, double>>(json);
            }
            else
                cacheInfo = new Dictionary<Guid, double>();
        }

        /// <summary>
        /// Writes cache info to the file
        /// </summary>
        private void WriteCacheInfo()
        {
            // Writes the whole dictionary as JSON, replacing the previous index file.
            string json = JsonConvert.SerializeObject(cacheInfo);
            File.WriteAllText(cacheFileName, json);
        }


        /// <summary>Creates a folder with the specified path</summary>
        /// <param name="path">Path to the folder to create</param>
        private static void CreatePathIfNotExists(string path)
        {
            // Access rules are changed only when the folder is first created: the built-in Users
            // group gets Modify rights; an existing folder is left as it is.
            if (!Directory.Exists(path))
            {
                DirectoryInfo directoryInfo = Directory.CreateDirectory(path);
                DirectorySecurity directorySecurity = directoryInfo.GetAccessControl();
                var rule = new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.Modify, AccessControlType.Allow);
                directorySecurity.ModifyAccessRule(AccessControlModification.Add, rule, out _);
                directoryInfo.SetAccessControl(directorySecurity);
            }
        }

        #endregion
    }
}
