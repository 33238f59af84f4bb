/*
 * Maps a row of the photos table to its project, its WBS item, the employee who took it and its
 * responsibles, together with the file's name, date, size, GUID and CRC and the picture values:
 * size, resolution, camera settings and GPS position. Apart from Responsibles, the class sets no
 * navigation or value itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A photo of a project with its picture data (EXIF).
    /// </summary>
    [Table("photos")]
    public class Photo
    {
        public Photo()
        {
            // Responsibles starts as an empty set, so responsibles can be added to a new photo
            // without a null check.
            Responsibles = new HashSet<PhotoResponsible>();
        }

        public int ID { get; set; }

        public int ProjectID { get; set; }

        public virtual Project Project { get; set; }

        public string FileName { get; set; }

        public DateTime FileDate { get; set; }

        public int FileSize { get; set; }

        public Guid? GUID { get; set; }

        public double? CRC { get; set; }

        public string Headline { get; set; }

        public string Description { get; set; }

        public string Keywords { get; set; }

        public string Location { get; set; }

        public string Occasion { get; set; }

        public virtual WBSItem WBSItem { get; set; }

        public DateTime? PhotoTaken { get; set; }

        public virtual Employee PhotoTakenBy { get; set; }

        public bool Internal { get; set; }

        public bool EnteredByClient { get; set; }

        public virtual ICollection<PhotoResponsible> Responsibles { get; set; }

        /// <summary>
        /// The picture values from here down are nullable, so a photo without them can still be
        /// stored.
        /// </summary>
        public int? Width { get; set; }

        public int? Height { get; set; }

        public int? HorizontalResolution { get; set; }

        public int? VerticalResolution { get; set; }

        public int? BitDepth { get; set; }

        public string Compression { get; set; }

        public string Make { get; set; }

        public string Model { get; set; }

        public string Artist { get; set; }

        public string ImageDescription { get; set; }

        public double? ExposureTime { get; set; }

        public double? FNumber { get; set; }

        public double? FocalLength { get; set; }

        public int? ISO { get; set; }

        public double? GPSLatitude { get; set; }

        public double? GPSLongitude { get; set; }
    }
}
