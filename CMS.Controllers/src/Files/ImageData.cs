namespace CMS.Controllers.Files
{
    /// <summary>
    /// Represents data about an uploaded image file
    /// </summary>
    public class ImageData : FileData
    {
        /// <summary>Width in pixels</summary>
        public int Width;

        /// <summary>Height in pixels</summary>
        public int Height;

        /// <summary>Horizontal resolution in dpi</summary>
        public int HorizontalResolution;

        /// <summary>Vertical resolution in dpi</summary>
        public int VerticalResolution;
    }
}
