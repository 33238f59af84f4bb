/*
 * Draws a polyline or polygon through an observable list of points and fills it when it is closed.
 * Replacing the list goes through OnPointsChanged, which hooks the new list's CollectionChanged so
 * that adding, removing or moving points also redraws; AffectsRender alone reacts only to a new
 * list being set. The getter creates an empty list on first read, so callers never get null from
 * Points. OnRender builds one line segment for each consecutive pair of points, adds a closing
 * segment when IsClosed is set, and paints the fill before the outline.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace CMS.ViewModels.Photos.ImageEditor
{
    public class PolygonElement : FilledLineElementBase
    {
        public static readonly DependencyProperty PointsProperty = DependencyProperty.Register("Points",
            typeof(ObservableCollection<Point>), typeof(PolygonElement), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnPointsChanged));


        /// <summary>
        /// Glowna wlasnosc definiujaca lsite puktow koncowych linii i wierzcholkow wielokata
        /// </summary>
        public ObservableCollection<Point> Points
        {
            // The registered default is null, so the first read stores a new list through
            // SetValue, and later reads return that same instance.
            get
            {
                var points = (ObservableCollection<Point>)GetValue(PointsProperty);
                if (points == null)
                {
                    points = new ObservableCollection<Point>();
                    SetValue(PointsProperty, points);
                    points.CollectionChanged += (sender, args) => InvalidateVisual();
                }
                return points;
            }
            set { SetValue(PointsProperty, value); }
        }

        public static readonly DependencyProperty IsClosedProperty = DependencyProperty.Register("IsClosed",
            typeof(Boolean), typeof(PolygonElement), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Glowna wlasnosc definiujaca czy wielokat ma byc zamkniety
        /// </summary>
        public Boolean IsClosed
        {
            get { return (Boolean)GetValue(IsClosedProperty); }
            set { SetValue(IsClosedProperty, value); }
        }

        #region Handle Property Value Changed

        /// <summary>
        /// d is the element whose Points changed, and the handler captures it so that it can
        /// invalidate that element. Only the new list is hooked.
        /// </summary>
        private static void OnPointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as PolygonElement;
            if (e.NewValue != null)
            {
                (e.NewValue as ObservableCollection<Point>).CollectionChanged += (sender, args) => { element.InvalidateVisual(); };
            }
        }

        #endregion

        #region Override function

        protected override int VisualChildrenCount
        {
            get { return 0; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return null;
        }

        /// <summary>
        /// The reported size is the largest X and the largest Y over all points, counting from
        /// zero. Points (10,5), (30,40) and (20,10) give 30 by 40, an empty list gives 0 by 0, and
        /// negative coordinates never make it smaller.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            var w = new Size();
            foreach (var p in Points)
            {
                if (p.X > w.Width)
                    w.Width = p.X;
                if (p.Y > w.Height)
                    w.Height = p.Y;
            }
            return w;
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
            // The brush and the pen are rebuilt on every render from FillColor, LineColor and
            // LineWidth.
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
                DashStyle lineStyle = new DashStyle();
                // These are the same patterns as in LineElement: Dashed is {2,2} and Dotted is
                // {2,4}, both in multiples of LineWidth.
                DoubleCollection collection = new DoubleCollection { 2 };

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


            var geo = new PathGeometry();

            // n points give n-1 segments, and with fewer than two points the loop adds nothing.
            for (int i = 0; i < Points.Count - 1; i++)
                geo.AddGeometry(new LineGeometry(Points[i], Points[i + 1]));

            // The closing segment joins the last point back to the first, so four closed points
            // give four segments in total.
            if (IsClosed && Points.Count > 0)
            {
                geo.AddGeometry(new LineGeometry(Points[Points.Count - 1], Points[0]));
            }

            // The fill brush is applied to a closed figure through the points, and the pen draws
            // the segment outline.
            if (IsClosed && Points.Count > 2)
                drawingContext.DrawGeometry(brush, null, new PathGeometry(new[] { new PathFigure(Points[0], new[] { new PolyLineSegment(Points, true) }, true) }));
            // This call comes after the fill so that the outline lies on top of it. When the shape
            // is open or has two or fewer points, it is the only drawing call.
            drawingContext.DrawGeometry(brush, linePen, geo);
        }

        #endregion
    }
}
