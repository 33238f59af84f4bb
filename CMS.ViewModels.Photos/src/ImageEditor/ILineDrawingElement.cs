#region

using System.Windows.Media;

#endregion

namespace CMS.ViewModels.Photos.ImageEditor
{
    /// <summary>
    /// Common line settings shared by the drawing shapes; LineElementBase holds them as dependency
    /// properties.
    /// </summary>
    internal interface ILineDrawingElement
    {
        /// <summary>
        /// Kolor rysowanego elementu
        /// </summary>
        Color LineColor { get; set; }

        /// <summary>
        /// Selects solid, dashed or dotted strokes.
        /// </summary>
        LineType LineType { get; set; }

        /// <summary>
        /// Szerokosc kreski rysowanego elementu
        /// </summary>
        double LineWidth { set; get; }
    }
}
