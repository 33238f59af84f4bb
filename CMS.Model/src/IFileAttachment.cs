using System;

namespace CMS.Model
{
    /// <summary>
    /// A file stored on the file server and attached to an item.
    /// </summary>
    public interface IFileAttachment
    {
        string FileName { get; set; }

        DateTime FileDate { get; set; }

        int FileSize { get; set; }

        Guid? GUID { get; set; }

        double? CRC { get; set; }
    }
}
