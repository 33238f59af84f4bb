/*
 * Entity for one file of a drawing version, stored in drawings_drawingfiles. It records the file's
 * name, date, size and optional GUID and CRC values.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A file of a version of a drawing.
    /// </summary>
    [Table("drawings_drawingfiles")]
    public class DrawingFile : IFileAttachment
    {
        public int ID { get; set; }

        public virtual DrawingVersion DrawingVersion { get; set; }

        public string FileName { get; set; }

        public DateTime FileDate { get; set; }

        /// <summary>
        /// FileSize is an int, so it cannot hold more than 2,147,483,647.
        /// </summary>
        public int FileSize { get; set; }

        public Guid? GUID { get; set; }

        public double? CRC { get; set; }
    }
}
