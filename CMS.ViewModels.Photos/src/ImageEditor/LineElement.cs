/*
 * Draws one straight line from StartPoint to EndPoint using the stroke settings of
 * LineElementBase. Both points are dependency properties flagged AffectsRender, so setting either
 * one runs OnRender again. OnRender builds a pen, adds a dash pattern for Dashed or Dotted lines,
 * and draws the segment straight into the element's drawing context. The element has no child
 * visuals, and measuring reports the span between the two points.
 */
#region

using System;
using System.Windows;
using System.Windows.Media;

#endregion

namespace CMS.ViewModels.Photos.ImageEditor
{
    public class LineElement : LineElementBase
    {
        /// <summary>
        /// The start defaults to the origin, and the end defaults to (100,100), so a new element
        /// with no settings draws a diagonal.
        /// </summary>
        public static readonly DependencyProperty StartPointProperty = DependencyProperty.Register("StartPoint",
            typeof(Point), typeof(LineElement), new FrameworkPropertyMetadata(
                new Point(0, 0), FrameworkPropertyMetadataOptions.AffectsRender));


        public static readonly DependencyProperty EndPointProperty = DependencyProperty.Register("EndPoint",
            typeof(Point), typeof(LineElement), new FrameworkPropertyMetadata(
                new Point(100, 100), FrameworkPropertyMetadataOptions.AffectsRender));


        /// <summary>
        /// Glowna wlasciwosc definiujaca poczatek linii
        /// </summary>
        public Point StartPoint
        {
            get { return (Point)GetValue(StartPointProperty); }
            set { SetValue(StartPointProperty, value); }
        }

        /// <summary>
        /// Glowna wlasciwosc definiujaca koniec linii
        /// </summary>
        public Point EndPoint
        {
            get { return (Point)GetValue(EndPointProperty); }
            set { SetValue(EndPointProperty, value); }
        }

        #region Override function

        /// <summary>
        /// A count of zero, together with GetVisualChild returning null, tells the visual tree that
        /// all content comes from OnRender.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return 0; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return null;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // The size is the absolute horizontal and vertical distance between the two ends, so
            // the order of the points does not matter: start (10,20) and end (40,5) give 30 by 15.
            return new Size(Math.Abs(EndPoint.X - StartPoint.X), Math.Abs(EndPoint.Y - StartPoint.Y));
        }

        /// <summary>
        /// Implementacja ArrangeOverride w celu wyliczenia wielkosci rysowanego elementu
        /// </summary>
        /// <param name="finalSize">Wielkosc kontrolki</param>
        /// <returns>Wielkosc kontrolki</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }

        /// <summary>
        /// Implementacja OnRender w celu stworzenia rysowange elementu
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // A new pen is built on every render from the current LineColor and LineWidth, and
            // round caps soften both ends of the line and of every dash.
            var linePen = new Pen(new SolidColorBrush(LineColor), LineWidth)
            {
                DashCap = PenLineCap.Round,
                StartLineCap = PenLineCap.Round,
                EndLineCap = PenLineCap.Round
            };

            #region szkielet do rozgraniczenia linii na przerywane, kropkowane i ciagle

            //sprawdzenei jaki typ lini ma zostac wyrysowany
            if (LineType == LineType.Dashed || LineType == LineType.Dotted)
            {
                var lineStyle = new DashStyle();
                // Dash lengths are multiples of the pen thickness, with the first entry the dash
                // and the second the gap. Dashed gives {2,2} and Dotted gives {2,4}, so with
                // LineWidth 3 a dashed line has 6-unit dashes and 6-unit gaps.
                var collection = new DoubleCollection { 2 };

                if (LineType == LineType.Dashed)
                {
                    collection.Add(2);
                }
                else
                {
                    collection.Add(4);
                }

                lineStyle.Dashes = collection;
                linePen.DashStyle = lineStyle;
            }

            #endregion

            // The points are in the element's own coordinates, and a Solid line leaves the pen's
            // DashStyle unset.
            drawingContext.DrawLine(linePen, StartPoint, EndPoint);
        }

        #endregion
    }
}
