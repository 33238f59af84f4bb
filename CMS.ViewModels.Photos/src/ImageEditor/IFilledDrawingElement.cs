#region

using System.Windows.Media;

#endregion

namespace CMS.ViewModels.Photos.ImageEditor
{
    /// <summary>
    /// Shapes that have an inner area painted with FillColor.
    /// </summary>
    internal interface IFilledDrawingElement
    {
        /// <summary>
        /// Kolor rysowanego elementu
        /// </summary>
        Color FillColor { get; set; }
    }
}
