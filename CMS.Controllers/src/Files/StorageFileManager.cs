using System;
using System.IO;

namespace CMS.Controllers.Files
{
    /// <summary>
    /// Provides the transfers of the file managers that keep each file under its id in a store
    /// (a directory, an FTP server, the file web service); the store is reached through the
    /// abstract members
    /// </summary>
    abstract class StorageFileManager : FileManagerBase
    {
        /// <summary>Writes the file data under the id</summary>
        protected abstract void Write(Guid id, byte[] buffer);

        /// <summary>Reads the file data stored under the id</summary>
        protected abstract byte[] Read(Guid id);

        /// <summary>Removes the file stored under the id</summary>
        protected abstract void Remove(Guid id);

        /// <summary>Checks that the store answers with its file list</summary>
        public override bool CheckConnection()
        {
            try
            {
                GetFileList();
                return true;
            }
            catch (Exception ex)
            {
                OnError(ex);
                return false;
            }
        }

        /// <summary>Uploads the file as a Stream object</summary>
        /// <param name="input">Input stream</param>
        public override Guid Upload(Stream input)
        {
            using (var buffer = new MemoryStream())
            {
                input.CopyTo(buffer);
                return Upload(buffer.ToArray());
            }
        }

        /// <summary>Uploads the file from the specified path</summary>
        /// <param name="fileName">Path and name of the file to upload</param>
        public override Guid Upload(string fileName)
        {
            return Upload(File.ReadAllBytes(fileName));
        }

        /// <summary>Uploads the file as a byte[] array under a new id; Guid.Empty on error or when the progress report is cancelled</summary>
        /// <param name="buffer">Byte array that represents the file data</param>
        public override Guid Upload(byte[] buffer)
        {
            try
            {
                OnFileUploading();
                var id = Guid.NewGuid();
                Write(id, buffer);
                if (OnProgress(100))
                {
                    Remove(id);
                    return Guid.Empty;
                }
                OnFileUploaded(id);
                return id;
            }
            catch (Exception ex)
            {
                OnError(ex);
                return Guid.Empty;
            }
        }

        /// <summary>Downloads the file and returns it as byte[]; null on error, when the checksum differs or when the progress report is cancelled</summary>
        /// <param name="id">File unique identifier</param>
        /// <param name="crc">Expected checksum of the file</param>
        public override byte[] Download(Guid id, uint? crc = null)
        {
            try
            {
                OnFileDownloading();
                var buffer = Read(id);
                if (crc.HasValue && CRC.GetChecksum(buffer) != crc.Value)
                    throw new InvalidDataException("Checksum of file " + id + " does not match.");
                if (OnProgress(100))
                    return null;
                OnFileDownloaded(buffer);
                return buffer;
            }
            catch (Exception ex)
            {
                OnError(ex);
                return null;
            }
        }

        /// <summary>Downloads the file and saves the data on the specified path</summary>
        /// <param name="id">File unique identifier</param>
        /// <param name="fileName">Path to save the file</param>
        /// <param name="crc">Expected checksum of the file</param>
        public override bool Download(Guid id, string fileName, uint? crc = null)
        {
            var buffer = Download(id, crc);
            if (buffer == null)
                return false;
            File.WriteAllBytes(fileName, buffer);
            return true;
        }

        /// <summary>Copies the file under a new id; Guid.Empty on error</summary>
        /// <param name="id">File unique identifier</param>
        public override Guid Copy(Guid id)
        {
            try
            {
                OnFileCopying();
                var copy = Guid.NewGuid();
                Write(copy, Read(id));
                OnFileCopied(copy);
                return copy;
            }
            catch (Exception ex)
            {
                OnError(ex);
                return Guid.Empty;
            }
        }

        /// <summary>Deletes the file</summary>
        /// <param name="id">File unique identifier</param>
        public override bool Delete(Guid id)
        {
            try
            {
                Remove(id);
                return true;
            }
            catch (Exception ex)
            {
                OnError(ex);
                return false;
            }
        }
    }
}
