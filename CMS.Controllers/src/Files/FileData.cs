using System;

namespace CMS.Controllers.Files
{
    /// <summary>
    /// Represents data about uploaded file
    /// </summary>
    public class FileData
    {
        /// <summary>File unique identifier</summary>
        public System.Guid ID;

        /// <summary>File checksum</summary>
        public double CRC;

        /// <summary>Name of the file</summary>
        public string FileName;

        /// <summary>Size of the file in bytes</summary>
        public int FileSize;
    }
}
