/*
 * Abstract FrameworkElement base that holds the stroke settings shared by the line-drawing
 * elements: color, line type and width. They are stored as dependency properties with defaults of
 * black, Solid and 1.0. Each one is registered with AffectsRender, so changing any of them makes
 * the subclass render again.
 */
#region

using System;
using System.Windows;
using System.Windows.Media;

#endregion

namespace CMS.ViewModels.Photos.ImageEditor
{
    /// <summary>
    /// Zbiór wlasciwosci wykorzystywanych przez elementy rysowania linii
    /// </summary>
    public abstract class LineElementBase : FrameworkElement, ILineDrawingElement
    {
        #region Dependency Properties

        /// <summary>
        /// Glowna wlasciawosc definiujaca kolor rysowanego elementu
        /// </summary>
        public static readonly DependencyProperty LineColorProperty = DependencyProperty.Register(
            "LineColor", typeof(Color), typeof(LineElementBase),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Glowna wlasciawosc definiujaca jakiego typu linia jest rysowana
        /// </summary>
        public static readonly DependencyProperty LineTypeProperty = DependencyProperty.Register(
            "LineType", typeof(LineType), typeof(LineElementBase),
            new FrameworkPropertyMetadata(LineType.Solid, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Glowna wlasciawosc definiujaca szerokosc kreski rysowanego elementu
        /// </summary>
        public static readonly DependencyProperty LineWidthProperty = DependencyProperty.Register(
            "LineWidth", typeof(Double), typeof(LineElementBase),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));
        #endregion


        #region Logiv

        /// <summary>
        /// The virtual wrappers only read and write the dependency property, so bindings and
        /// styles, which set the property directly, go past any override of these wrappers.
        /// </summary>
        public virtual Color LineColor
        {
            get { return (Color)GetValue(LineColorProperty); }
            set { SetValue(LineColorProperty, value); }
        }

        public virtual LineType LineType
        {
            get { return (LineType)GetValue(LineTypeProperty); }
            set { SetValue(LineTypeProperty, value); }
        }

        /// <summary>
        /// Width is in device-independent units, and it is also the unit by which the dash patterns
        /// in the shown elements scale.
        /// </summary>
        public virtual Double LineWidth
        {
            get { return (Double)GetValue(LineWidthProperty); }
            set { SetValue(LineWidthProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// Solid draws an unbroken stroke, while Dashed and Dotted choose the dash patterns built in
    /// each element's OnRender.
    /// </summary>
    public enum LineType
    {
        Solid = 0,
        Dashed = 1,
        Dotted = 2
    }
}
