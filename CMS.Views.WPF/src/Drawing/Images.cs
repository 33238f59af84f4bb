using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CMS.WPF.Drawing
{
    /// <summary>
    /// WPF image helpers: images from and to bytes, rotation, icons, and pictures of a canvas.
    /// </summary>
    public static class Images
    {
        /// <summary>
        /// The file formats an image can be saved in.
        /// </summary>
        public enum BitmapSourceFormat
        {
            BMP,
            GIF,
            JPEG,
            PNG,
            TIFF,

            Jpeg = JPEG
        }

        /// <summary>
        /// The image stored in the bytes (any format WPF reads), fully loaded and frozen, so it
        /// can be used on any thread; null when there are no bytes.
        /// </summary>
        public static BitmapSource LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }

            var image = new BitmapImage();
            using (var stream = new MemoryStream(data))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }

            image.Freeze();
            return image;
        }

        /// <summary>
        /// The image encoded in the format; null when there is no image.
        /// </summary>
        public static byte[] SaveImage(BitmapSource image, BitmapSourceFormat format)
        {
            if (image == null)
            {
                return null;
            }

            var encoder = CreateEncoder(format);
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The image turned clockwise by the degrees, a multiple of 90.
        /// </summary>
        public static BitmapSource RotateBitmap(BitmapSource image, int degrees)
        {
            var result = new TransformedBitmap(image, new RotateTransform(degrees));
            result.Freeze();
            return result;
        }

        /// <summary>
        /// The System.Drawing image as a WPF image, passed through the given file format.
        /// </summary>
        public static BitmapSource ConvertImageToBitmapSource(System.Drawing.Image image, ImageFormat format)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, format);
                return LoadImage(stream.ToArray());
            }
        }

        /// <summary>
        /// The icon the system shows for the file.
        /// </summary>
        public static ImageSource GetIconFromFile(string fileName)
        {
            using (var icon = System.Drawing.Icon.ExtractAssociatedIcon(fileName))
            {
                var result = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                result.Freeze();
                return result;
            }
        }

        /// <summary>
        /// A picture of the canvas and everything drawn on it, at its size on screen without
        /// zoom, encoded in the format.
        /// </summary>
        public static byte[] SaveCanvas(FrameworkElement canvas, BitmapSourceFormat format)
        {
            var bounds = new Rect(0, 0, canvas.ActualWidth, canvas.ActualHeight);
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                context.DrawRectangle(new VisualBrush(canvas), null, bounds);
            }

            var bitmap = new RenderTargetBitmap((int)bounds.Width, (int)bounds.Height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            return SaveImage(bitmap, format);
        }

        private static BitmapEncoder CreateEncoder(BitmapSourceFormat format)
        {
            switch (format)
            {
                case BitmapSourceFormat.BMP:
                    return new BmpBitmapEncoder();
                case BitmapSourceFormat.GIF:
                    return new GifBitmapEncoder();
                case BitmapSourceFormat.PNG:
                    return new PngBitmapEncoder();
                case BitmapSourceFormat.TIFF:
                    return new TiffBitmapEncoder();
                default:
                    return new JpegBitmapEncoder();
            }
        }
    }
}
