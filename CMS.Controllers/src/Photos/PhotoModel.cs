using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CMS.Controllers.Files;
using CMS.Model;
using CMS.WPF.Drawing;

namespace CMS.Controllers.Photos
{
    /// <summary>
    /// A photo with its picture, as the photo lists show it; the picture is fetched from the file
    /// server on first use.
    /// </summary>
    public class PhotoModel : INotifyPropertyChanged
    {
        private const int ThumbnailWidth = 320;

        private readonly bool thumbnail;
        private BitmapSource source;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <param name="thumbnail">whether a wide picture is scaled down to a thumbnail</param>
        public PhotoModel(Photo photo, bool thumbnail)
        {
            Photo = photo;
            this.thumbnail = thumbnail;
        }

        public Photo Photo { get; }

        public BitmapSource Source
        {
            get
            {
                if (source == null && Photo.GUID != null)
                {
                    SetSource(FileManagerFactory.Instance.FileManager.Download(Photo.GUID.Value, Photo.CRC == null ? (uint?)null : (uint)Photo.CRC));
                }
                return source;
            }
        }

        /// <summary>
        /// Shows the picture in the bytes, e.g. after it was edited.
        /// </summary>
        public void SetBytes(byte[] data)
        {
            SetSource(data);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Source)));
        }

        /// <summary>
        /// Fetches the picture again on its next use, e.g. after it was rotated.
        /// </summary>
        public void RefreshSource()
        {
            source = null;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Source)));
        }

        private void SetSource(byte[] data)
        {
            source = Images.LoadImage(data);
            if (thumbnail && source != null && source.PixelWidth > ThumbnailWidth)
            {
                double scale = (double)ThumbnailWidth / source.PixelWidth;
                source = new TransformedBitmap(source, new ScaleTransform(scale, scale));
                source.Freeze();
            }
        }
    }
}
