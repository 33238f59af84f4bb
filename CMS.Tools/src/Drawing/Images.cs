using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace CMS.Tools.Drawing
{
    /// <summary>
    /// System.Drawing image helpers.
    /// </summary>
    public static class Images
    {
        public enum ImageResizeOptions
        {
            /// <summary>
            /// Scale width and height by the same factor.
            /// </summary>
            KeepRatio,

            MaintainAspectRatio = KeepRatio
        }

        public enum ImageQualityOptions
        {
            /// <summary>
            /// The default drawing settings.
            /// </summary>
            None,

            /// <summary>
            /// High quality interpolation and smoothing.
            /// </summary>
            Normal
        }

        /// <summary>
        /// Shrinks the image to fit into width x height, keeping its ratio; an image that fits
        /// already is returned as it is.
        /// </summary>
        public static Image ChangeSize(Image image, int width, int height, ImageResizeOptions resizeOptions, ImageQualityOptions qualityOptions)
        {
            var scale = Math.Min(Math.Min((double)width / image.Width, (double)height / image.Height), 1);
            if (scale == 1)
            {
                return image;
            }

            var result = new Bitmap(Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale)));
            using (var graphics = Graphics.FromImage(result))
            {
                if (qualityOptions == ImageQualityOptions.Normal)
                {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.SmoothingMode = SmoothingMode.HighQuality;
                    graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                }

                graphics.DrawImage(image, 0, 0, result.Width, result.Height);
            }

            return result;
        }

        /// <summary>
        /// The bitmap as PNG bytes.
        /// </summary>
        public static byte[] ImageToByteArray(Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
