using CMS.DB;
using System;
using System.IO;
using System.Linq;

namespace CMS.Controllers.Files
{
    /// <summary>
    /// Represents a file manager that keeps the files in a directory, each named by its id
    /// </summary>
    class DirectoryManager : StorageFileManager
    {
        private readonly string directoryPath;

        /// <summary>Creates a new instance of DirectoryManager class</summary>
        /// <param name="directoryPath">Directory that holds the files</param>
        public DirectoryManager(string directoryPath)
        {
            this.directoryPath = directoryPath;
        }

        /// <summary>Gets value that determines file server type</summary>
        public override FileServerType FileServerType => FileServerType.Directory;

        /// <summary>Checks that the directory exists</summary>
        public override bool CheckConnection()
        {
            return Directory.Exists(directoryPath);
        }

        /// <summary>Gets the list of file IDs</summary>
        public override string[] GetFileList()
        {
            return Directory.GetFiles(directoryPath).Select(Path.GetFileName).ToArray();
        }

        protected override void Write(Guid id, byte[] buffer)
        {
            File.WriteAllBytes(GetPath(id), buffer);
        }

        protected override byte[] Read(Guid id)
        {
            return File.ReadAllBytes(GetPath(id));
        }

        protected override void Remove(Guid id)
        {
            File.Delete(GetPath(id));
        }

        private string GetPath(Guid id)
        {
            return Path.Combine(directoryPath, id.ToString());
        }
    }
}
