using System;
using CMS.WPF.Drawing;

namespace CMS.Tools.General
{
    /// <summary>
    /// Asks the view for the edited image as bytes of the given format. It stands here, not
    /// beside the other CMS.Tools.General event arguments in CMS.Tools, because its format is
    /// the WPF image helper's Images.BitmapSourceFormat, which CMS.Tools cannot reference.
    /// </summary>
    public class RequestImageEventArgs : EventArgs
    {
        public RequestImageEventArgs(Images.BitmapSourceFormat format)
        {
            Format = format;
        }

        public Images.BitmapSourceFormat Format { get; }

        public byte[] ImageByteArray { get; set; }
    }
}
