/*
 * Draws round handles on a FrameworkElement and reports which handle lies under a point. OnRender
 * rebuilds the shared points dictionary from the adorned element's geometry: two line ends, four
 * box corners, or every polygon vertex. It then draws one circle per entry. FindAnchorAt and
 * OnMouseEnter only read that dictionary, so they see the handles of the most recent render. Zoom
 * scales handle size and outline width inversely.
 */
namespace CMS.ViewModels.Photos.ImageEditor
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using CMS.Tools.Mathematics;

    /// <summary>
    /// This adorner provides designer-like interactivity to FrameworkElements
    /// </summary>
    public class FrameworkElementAdorner : Adorner
    {
        /// <summary>
        /// Current zoom factor, kept within 0.1 to 5 by the Zoom setter.
        /// </summary>
        private double zoom;
        /// <summary>
        /// Handle radius computed in the last OnRender; FindAnchorAt reuses it for hit testing.
        /// </summary>
        private double renderRadius;
        /// <summary>
        /// Handle name to position in the adorned element's coordinates, rebuilt on every render.
        /// </summary>
        private readonly Dictionary<string, Point> points;

        public FrameworkElementAdorner(FrameworkElement adornedElement)
            : base(adornedElement)
        {
            this.zoom = 1;
            this.points = new Dictionary<string, Point>();
        }

        public double Zoom
        {
            get => this.zoom;

            set
            {
                // Clamp to the range 0.1 to 5; a value of 0.05 becomes 0.1 and 8 becomes 5.
                if (value < 0.1)
                {
                    value = 0.1;
                }

                if (value > 5)
                {
                    value = 5;
                }

                // Redraw only when the clamped value actually changes.
                if (this.zoom != value)
                {
                    this.zoom = value;
                    this.InvalidateVisual();
                }
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Semi-transparent fill so the element stays visible beneath the handles.
            SolidColorBrush fillBrush = new SolidColorBrush(Colors.LightGray) { Opacity = 0.5 };
            // Outline width shrinks as zoom grows: 1.5 at Zoom 1, 0.5 at Zoom 3.
            double lineWidth = 1.5 / this.Zoom;
            Pen borderPen = new Pen(new SolidColorBrush(Colors.Blue), lineWidth);
            // Radius is 5 at Zoom 1 and 2.5 at Zoom 2.
            this.renderRadius = 5 / this.Zoom;
            // Cleared first so handles from a previous shape or size do not linger for drawing or
            // hit testing.
            this.points.Clear();

            if (this.AdornedElement is LineElement)
            {
                LineElement adornedElement = this.AdornedElement as LineElement;

                // Start point and end point
                this.points.Add("StartPoint", adornedElement.StartPoint);
                this.points.Add("EndPoint", adornedElement.EndPoint);
            }
            else if (this.AdornedElement is RectangleElement || this.AdornedElement is EllipseElement || this.AdornedElement is TextElement)
            {
                // The rectangle starts at (0,0) with the element's desired size, so a 100x40
                // element gets corners (0,0), (100,0), (0,40) and (100,40).
                Rect rect = new Rect(this.AdornedElement.DesiredSize);

                // Top left point and bottom right point
                this.points.Add("TopLeftPoint", rect.TopLeft);
                this.points.Add("TopRightPoint", rect.TopRight);
                this.points.Add("BottomLeftPoint", rect.BottomLeft);
                this.points.Add("BottomRightPoint", rect.BottomRight);
            }
            else if (this.AdornedElement is PolygonElement)
            {
                for (int i = 0; i < (this.AdornedElement as PolygonElement).Points.Count; i++)
                {
                    // Keys run "Point0", "Point1" and so on, which OnMouseEnter recognises by the
                    // "Point" prefix.
                    this.points.Add("Point" + i, (this.AdornedElement as PolygonElement).Points[i]);
                }
            }

            foreach (KeyValuePair<string, Point> p in this.points)
            {
                drawingContext.DrawEllipse(fillBrush, borderPen, p.Value, this.renderRadius, this.renderRadius);
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // Position relative to the adorned element, the same coordinate space as the stored
            // handle points.
            Point mousePoint = e.GetPosition(this.AdornedElement);

            // Find anchor at mouse position
            string anchor = this.FindAnchorAt(mousePoint);

            // What cursor to display
            if (anchor == "StartPoint" || anchor == "EndPoint" || (anchor != null && anchor.StartsWith("Point")))
            {
                this.Cursor = Cursors.SizeAll;
            }
            else if (anchor == "TopLeftPoint" || anchor == "BottomRightPoint")
            {
                this.Cursor = Cursors.SizeNWSE;
            }
            else if (anchor == "TopRightPoint" || anchor == "BottomLeftPoint")
            {
                this.Cursor = Cursors.SizeNESW;
            }
            else
            {
                this.Cursor = Cursors.Arrow;
            }

            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Returns the key of the first handle whose circle, widened by 1, contains the point.
        /// Returns null when no handle matches or before the first render has filled the points.
        /// </summary>
        public string FindAnchorAt(Point mousePoint)
        {
            foreach (KeyValuePair<string, Point> p in this.points)
            {
                if (PointExtensions.PointInCircle(mousePoint, p.Value, this.renderRadius + 1))
                {
                    return p.Key;
                }
            }

            return null;
        }
    }
}
