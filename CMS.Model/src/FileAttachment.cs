using System;

namespace CMS.Model
{
    /// <summary>
    /// A file attached to an item; the file itself is on the file server under its
    /// <see cref="GUID"/>.
    /// </summary>
    public abstract class FileAttachment : IFileAttachment
    {
        public int ID { get; set; }

        public string FileName { get; set; }

        public DateTime FileDate { get; set; }

        /// <summary>
        /// Gets or sets the size in kilobytes.
        /// </summary>
        public int FileSize { get; set; }

        public Guid? GUID { get; set; }

        /// <summary>
        /// Gets or sets the CRC32 checksum of the file.
        /// </summary>
        public double? CRC { get; set; }
    }
}
