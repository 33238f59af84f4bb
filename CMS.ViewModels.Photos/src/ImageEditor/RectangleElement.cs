/*
 * Draws a rectangle filled with FillColor and outlined with the line pen, reaching from the
 * element's top-left corner across its Width and Height. It has no child visuals, takes its
 * measured size from its own Width and Height, and uses the same Dashed and Dotted patterns as the
 * other shapes.
 */
#region

using System.Windows;
using System.Windows.Media;


#endregion

namespace CMS.ViewModels.Photos.ImageEditor
{
    public class RectangleElement : FilledLineElementBase
    {
        #region Override function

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
            // availableSize is ignored, and the size comes from the element's own Width and Height
            // properties.
            return new Size(Width, Height);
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
        /// Implementacja OnRender w celu stworzenia rysowanego elementu
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            var brush = new SolidColorBrush(FillColor);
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
                // Dashed gives a dash of 2 and a gap of 2, and Dotted gives a dash of 2 and a gap
                // of 4, each in multiples of LineWidth.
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

            // The stroke is centred on the rectangle's edge, so half of LineWidth falls outside
            // the element's bounds.
            drawingContext.DrawRectangle(brush, linePen, new Rect(0, 0, Width, Height));
        }

        #endregion
    }
}
