// Stand-in for ExifLib: reads a photo's EXIF tags through the served MetadataExtractor package.
using System;
using System.Collections.Generic;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace ExifLib
{
    /// <summary>
    /// The tags the suite reads, numbered as in the EXIF standard; the GPS ones are in the GPS block.
    /// </summary>
    public enum ExifTags
    {
        DateTimeDigitized = ExifDirectoryBase.TagDateTimeDigitized,
        Artist = ExifDirectoryBase.TagArtist,
        Make = ExifDirectoryBase.TagMake,
        Model = ExifDirectoryBase.TagModel,
        ImageDescription = ExifDirectoryBase.TagImageDescription,
        Compression = ExifDirectoryBase.TagCompression,
        ISOSpeedRatings = ExifDirectoryBase.TagIsoEquivalent,
        ExposureTime = ExifDirectoryBase.TagExposureTime,
        FNumber = ExifDirectoryBase.TagFNumber,
        FocalLength = ExifDirectoryBase.TagFocalLength,
        GPSLatitudeRef = GpsDirectory.TagLatitudeRef,
        GPSLatitude = GpsDirectory.TagLatitude,
        GPSLongitudeRef = GpsDirectory.TagLongitudeRef,
        GPSLongitude = GpsDirectory.TagLongitude
    }

    public class ExifReader : IDisposable
    {
        private readonly IReadOnlyList<Directory> directories;

        /// <summary>
        /// Reads the file's metadata at once; a file that is no image throws.
        /// </summary>
        public ExifReader(string fileName)
        {
            directories = ImageMetadataReader.ReadMetadata(fileName);
        }

        /// <summary>
        /// Gets a tag of the main image (not of its thumbnail) as T: DateTime, string, ushort,
        /// double, or double[] for a list of rationals such as degrees, minutes and seconds.
        /// Returns false if the image lacks the tag or it does not convert.
        /// </summary>
        public bool GetTagValue<T>(ExifTags tag, out T value)
        {
            value = default;
            int id = (int)tag;
            bool gps = tag == ExifTags.GPSLatitudeRef || tag == ExifTags.GPSLatitude ||
                       tag == ExifTags.GPSLongitudeRef || tag == ExifTags.GPSLongitude;
            var directory = directories.FirstOrDefault(x => (gps ? x is GpsDirectory : x is ExifIfd0Directory || x is ExifSubIfdDirectory) && x.ContainsTag(id));
            if (directory == null)
            {
                return false;
            }

            object result;
            if (typeof(T) == typeof(DateTime))
            {
                if (!directory.TryGetDateTime(id, out var date))
                {
                    return false;
                }
                result = date;
            }
            else if (typeof(T) == typeof(double[]))
            {
                result = directory.GetRationalArray(id)?.Select(x => x.ToDouble()).ToArray();
            }
            else if (typeof(T) == typeof(double))
            {
                if (!directory.TryGetRational(id, out var rational))
                {
                    return false;
                }
                result = rational.ToDouble();
            }
            else if (typeof(T) == typeof(string))
            {
                result = directory.GetString(id);
            }
            else if (typeof(T) == typeof(ushort))
            {
                if (!directory.TryGetUInt16(id, out var number))
                {
                    return false;
                }
                result = number;
            }
            else
            {
                return false;
            }

            if (result == null)
            {
                return false;
            }
            value = (T)result;
            return true;
        }

        public void Dispose()
        {
        }
    }
}
