/*
 * Draws an ellipse that fills the element's Width by Height box. The fill comes from FillColor,
 * and the outline pen is rebuilt from LineColor, LineWidth and LineType on every render. It has no
 * visual children, so everything it shows comes from OnRender.
 */
using CMS.ViewModels.Photos.ImageEditor;
using System.Windows;
using System.Windows.Media;

namespace CMS.ViewModels.Photos.ImageEditor
{
    public class EllipseElement : FilledLineElementBase
    {
        protected override int VisualChildrenCount
        {
            get
            {
                return 0;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return null;
        }

        /// <summary>
        /// Ignores the space the parent offers and asks for exactly the element's own Width and
        /// Height.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            return new Size(Width, Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return finalSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            SolidColorBrush fillBrush = new SolidColorBrush(FillColor);
            Pen linePen = new Pen(new SolidColorBrush(LineColor), LineWidth)
            {
                DashCap = PenLineCap.Round,
                StartLineCap = PenLineCap.Round,
                EndLineCap = PenLineCap.Round
            };

            // Dash lengths are multiples of LineWidth, so Dashed gives the pattern {2, 2} and
            // Dotted gives {2, 4}, which has the longer gap; any other line type keeps a solid
            // pen.
            if (LineType == LineType.Dashed || LineType == LineType.Dotted)
            {

                DashStyle dashStyle = new DashStyle();
                DoubleCollection dashes = new DoubleCollection()
                {
                    2
                };

                if(LineType == LineType.Dashed)
                {
                    dashes.Add(2);
                }
                else
                {
                    dashes.Add(4);
                }

                dashStyle.Dashes = dashes;
                linePen.DashStyle = dashStyle;
            }

            // The centre and radii are half the size, so a 100 by 40 element gets centre (50, 20)
            // and radii 50 and 20. The stroke straddles this path, so half of LineWidth lies
            // outside the box.
            drawingContext.DrawEllipse(fillBrush, linePen, new Point(Width / 2, Height / 2), Width / 2, Height / 2);
        }
    }
}
