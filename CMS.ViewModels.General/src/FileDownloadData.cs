/*
 * Describes one file to download: local target path, stored file ID and CRC value.
 */
using System;

namespace CMS.ViewModels.General;

public class FileDownloadData
{
    public string? FileName { get; set; }
    public Guid ID { get; set; }

    public uint? CRC { get; set; }
}
