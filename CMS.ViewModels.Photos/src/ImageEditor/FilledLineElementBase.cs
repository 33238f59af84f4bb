/*
 * Adds a fill colour, stored as a WPF dependency property, to the line-drawing base so that
 * derived shapes can fill their interior.
 */
using System.Windows;
using System.Windows.Media;

namespace CMS.ViewModels.Photos.ImageEditor
{
    public abstract class FilledLineElementBase : LineElementBase, IFilledDrawingElement
    {
        /// <summary>
        /// Defaults to Transparent, so shapes stay unfilled until a colour is set; AffectsRender
        /// makes any change redraw the element.
        /// </summary>
        public static readonly DependencyProperty FillColorProperty
            = DependencyProperty.Register("FillColor", typeof(Color), typeof(FilledLineElementBase),
            new FrameworkPropertyMetadata(Colors.Transparent, FrameworkPropertyMetadataOptions.AffectsRender));

        public virtual Color FillColor
        {
            get
            {
                return (Color)GetValue(FillColorProperty);
            }
            set
            {
                SetValue(FillColorProperty, value);
            }
        }

        protected FilledLineElementBase()
        {
        }
    }
}
