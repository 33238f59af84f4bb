/*
 * Hosts the annotation canvas of the image editor and turns mouse input into shapes, selection and
 * resizing on an ImageEditorViewModel. Setting ViewModel wires the window to the view model: Items
 * changes are mirrored into the canvas, SelectedItem changes redraw the highlight and adorners,
 * and image and close requests are served from the canvas. A left-button press starts a new shape
 * or a selection, a PreviewMouseMove handler added at that point grows the shape while the button
 * is held, and the release hands the finished shape to the view model as selected. Polygons span
 * several clicks and stay in progress until a double-click closes them. Adorner anchors drive
 * resizing of the selected item through a second mouse-move handler, and the zoom slider scales
 * the canvas and keeps highlight and adorners matched to the zoom.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using System.Windows.Input;
using Fluent;
using CMS.ViewModels.Photos;
using ES.Tools.Core.MVVM;
using CMS.ResX;
using CMS.ViewModels.Photos.ImageEditor;
using TextElement = CMS.ViewModels.Photos.ImageEditor.TextElement;

namespace CMS.Views.Photos {
    public partial class WindowImageEditor : RibbonWindow, IView {
        #region Fields

        /// <summary>
        /// Set only in the ViewModel setter, so every handler here expects ViewModel to be assigned
        /// before the canvas gets input.
        /// </summary>
        ImageEditorViewModel vm;
        /// <summary>
        /// The shape being drawn; null when no drawing is in progress, and for a polygon it stays
        /// set across clicks until the double-click closes it.
        /// </summary>
        FrameworkElement tempObject;
        /// <summary>
        /// The canvas point where the current rectangle, ellipse or text drag began, used as the
        /// fixed corner while dragging.
        /// </summary>
        Point drawStartPoint;
        /// <summary>
        /// Name of the adorner anchor being dragged, such as TopLeftPoint, StartPoint or Point3 for
        /// the polygon vertex at index 3; null when no anchor is held.
        /// </summary>
        string selectedPoint;

        #endregion

        #region Constructor

        public WindowImageEditor() {
            this.InitializeComponent();
            this.Title = CMS.ResX.CMS.Annotations;
        }

        #endregion

        #region IView

        public IViewModel ViewModel {
            get { return this.DataContext as IViewModel; }
            set {
                this.DataContext = value;
                this.vm = (ImageEditorViewModel)value;

                // Keeps canvas.Children in step with Items; every item must be a FrameworkElement
                // or the foreach casts throw.
                vm.Items.CollectionChanged += (sender, e) => {
                    if (e.NewItems != null) {
                        foreach (FrameworkElement i in e.NewItems)
                            this.canvas.Children.Add(i);
                    }

                    if (e.OldItems != null) {
                        foreach (FrameworkElement i in e.OldItems) {
                            if (this.canvas.Children.Contains(i))
                                this.canvas.Children.Remove(i);
                        }
                    }
                    // Renumbers z-order after each change so list position decides stacking: with
                    // three items, index 2 gets ZIndex 2 and draws on top.
                    for (int i = 0; i < vm.Items.Count; i++) {
                        Panel.SetZIndex(vm.Items[i], i);
                    }
                };

                // Only SelectedItem changes matter here; they repaint the blue highlight and swap
                // the adorners.
                vm.PropertyChanged += (sender, e) => {
                    if (e.PropertyName == "SelectedItem") {
                        setSelectItem();
                    }
                };

                // The view model gets the picture by raising this event and reading back the bytes
                // the canvas was saved to in the requested format.
                vm.ImageRequested += (sender, e) => {
                    e.ImageByteArray = CMS.WPF.Drawing.Images.SaveCanvas(this.canvas, e.Format);
                };

                vm.CloseRequested += (sender, e) => { this.Close(); };
            }
        }

        void IView.Show() { this.Show(); }
        void IView.Hide() { this.Hide(); }
        void IView.Close() { this.Close(); }
        bool? IView.ShowDialog() { return base.ShowDialog(); }

        Window IView.Owner { get { return base.Owner; } set { base.Owner = value; } }
        bool IView.Topmost { get { return base.Topmost; } set { base.Topmost = value; } }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Clearing the selection first removes the highlight and adorners before the question is
        /// shown; any answer other than Yes cancels the close, and No is the default button.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e) {
            vm.SelectedItem = null;
            if (MessageBox.Show(CMS.ResX.CMS.CloseImageEditorQuestion, CMS.ResX.CMS.Question, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes) {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Behaviour depends on which add button is active in the view model; with none active, the
        /// click selects an item instead.
        /// </summary>
        void canvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            Point downPoint = e.GetPosition(this.canvas);
            // A single click starts a shape; the first click of a double-click also arrives here
            // with ClickCount 1, so a closing double-click adds a polygon point on both its
            // clicks.
            if (e.ClickCount == 1) {
                if (vm.AddLineButtonSelected) {
                    // Add new empty Line, select nothing, start drawing        
                    var newLine = new LineElement() { StartPoint = downPoint, EndPoint = downPoint };
                    vm.Items.Add(newLine);
                    vm.SelectedItem = null;
                    this.tempObject = newLine;
                    this.drawStartPoint = downPoint;
                } else if (vm.AddRectangleButtonSelected) {
                    // Add new empty Rectangle, select nothing, start drawing
                    var newRectangle = new RectangleElement() { Height = 0, Width = 0 };
                    vm.Items.Add(newRectangle);
                    vm.SelectedItem = null;
                    Canvas.SetLeft(newRectangle, downPoint.X);
                    Canvas.SetTop(newRectangle, downPoint.Y);
                    this.tempObject = newRectangle;
                    this.drawStartPoint = downPoint;
                } else if (vm.AddEllipseButtonSelected) {
                    // Add new empty Ellipses, select nothing, start drawing
                    var newEllipses = new EllipseElement() { Height = 0, Width = 0 };
                    vm.Items.Add(newEllipses);
                    vm.SelectedItem = null;
                    Canvas.SetLeft(newEllipses, downPoint.X);
                    Canvas.SetTop(newEllipses, downPoint.Y);
                    this.tempObject = newEllipses;
                    this.drawStartPoint = downPoint;
                } else if (vm.AddPolygonButtonSelected) {
                    // Add new empty Polygons, start drawing
                    if (!(tempObject is PolygonElement)) {
                        tempObject = new PolygonElement();
                        // Like the other shapes, a polygon is added to Items, and it stays in
                        // tempObject across clicks until it is closed.
                        vm.Items.Add(tempObject);
                        vm.SelectedItem = null;
                    }
                    ((PolygonElement)tempObject).Points.Add(downPoint);
                } else if (vm.AddTextButtonSelected) {
                    // Add new Text        
                    var newText = new TextElement() { Height = 0, Width = 0 };
                    vm.Items.Add(newText);
                    vm.SelectedItem = null;
                    Canvas.SetLeft(newText, downPoint.X);
                    Canvas.SetTop(newText, downPoint.Y);
                    this.tempObject = newText;
                    this.drawStartPoint = downPoint;
                } else {
                    // Select Items
                    if (e.OriginalSource is FrameworkElement && vm.Items.Contains(e.OriginalSource as FrameworkElement)) {
                        vm.SelectedItem = e.OriginalSource as FrameworkElement;
                    } else {
                        vm.SelectedItem = null;
                    }
                    // Marking the event handled and leaving early keeps a plain selection click
                    // from starting the create-on-move handler below.
                    e.Handled = true;

                    // Exit to avoid the handler adding
                    return;
                }

            } else if (e.ClickCount == 2) {
                // A double-click only matters for an open polygon: it closes the shape and clears
                // tempObject so the next click starts a new one.
                if (this.tempObject is PolygonElement) {
                    // Close Polygon
                    ((PolygonElement)tempObject).IsClosed = true;
                    ((PolygonElement)tempObject).Points.Add(downPoint);
                    this.tempObject = null;
                }
            }

            // Keyboard focus goes to the window, then mouse moves feed the new shape's size until
            // release or until tempObject is cleared.
            Keyboard.Focus(this);
            this.canvas.PreviewMouseMove += canvas_PreviewMouseMoveCreateObject;
        }

        /// <summary>
        /// Finishes a drag: a rectangle, ellipse, text or line still on the canvas becomes the
        /// selected item, and the select command runs if it is allowed.
        /// </summary>
        void canvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            // Polygons are excluded so they stay in tempObject for the next click.
            if (this.tempObject != null && this.canvas.Children.Contains(this.tempObject) && !(this.tempObject is PolygonElement)) {
                vm.SelectedItem = this.tempObject;
                this.tempObject = null;
                if (vm.SelectCommand.CanExecute(null)) {
                    vm.SelectCommand.Execute(null);
                }
            }
            // Releasing the button always ends anchor dragging and shape growing.
            this.selectedPoint = null;
            this.canvas.PreviewMouseMove -= canvas_PreviewMouseMoveCreateObject;


            // A selected text element sends focus to the text box so typing edits it; otherwise
            // the canvas takes focus.
            if (vm.SelectedItem is TextElement) {
                this.textBoxText.Focus();
            } else {
                this.canvas.Focus();
            }
        }

        /// <summary>
        /// Unsubscribes itself once no shape is being drawn, so stray moves do nothing after
        /// creation ends.
        /// </summary>
        void canvas_PreviewMouseMoveCreateObject(object sender, MouseEventArgs e) {
            if (this.tempObject != null) {
                mouseMoveWhileCreatingObject(e.GetPosition(this.canvas));
            } else {
                this.canvas.PreviewMouseMove -= canvas_PreviewMouseMoveCreateObject;
            }
        }

        /// <summary>
        /// Stays attached only while an anchor is held and the select tool is active; otherwise it
        /// removes itself.
        /// </summary>
        void canvas_PreviewMouseMoveMovePoint(object sender, MouseEventArgs e) {
            if (this.selectedPoint != null && vm.SelectButtonSelected) {
                mouseMoveWhileMovingPoint(e.GetPosition(this.canvas));
            } else {
                this.canvas.PreviewMouseMove -= canvas_PreviewMouseMoveMovePoint;
            }
        }

        /// <summary>
        /// Applies a dragged anchor to the selected item; the anchor name in selectedPoint decides
        /// which coordinates change.
        /// </summary>
        void mouseMoveWhileMovingPoint(Point position) {
            if (vm.SelectedItem == null) {
                // Exit, if nothing is selected
                return;
            }

            if (vm.SelectedItem is LineElement) {
                // Move Point of Line
                var line = vm.SelectedItem as LineElement;

                if (this.selectedPoint == "StartPoint") {
                    line.StartPoint = position;
                } else if (this.selectedPoint == "EndPoint") {
                    line.EndPoint = position;
                }
            } else if (vm.SelectedItem is RectangleElement || vm.SelectedItem is EllipseElement ||
                        vm.SelectedItem is TextElement) {
                // Move Point of Rectangle, Ellipse, Text
                var element = vm.SelectedItem;
                var x = position.X;
                var y = position.Y;

                // Each corner case moves only its own edges and keeps the opposite edges fixed,
                // with width and height never below 5.
                if (this.selectedPoint == "TopLeftPoint") {
                    // Example: left 100, width 50, pointer x 120 gives width max(150 − 120, 5) =
                    // 30, then left min(100 + 30 − 5, 120) = 120, so the right edge stays at 150.
                    element.Width = Math.Max(((Canvas.GetLeft(element) + element.Width) - x), 5);
                    Canvas.SetLeft(element, Math.Min((Canvas.GetLeft(element) + element.Width) - 5, x));
                    element.Height = Math.Max((Canvas.GetTop(element) + element.Height) - y, 5);
                    Canvas.SetTop(element, Math.Min((Canvas.GetTop(element) + element.Height) - 5, y));
                } else if (this.selectedPoint == "TopRightPoint") {
                    // Right and bottom corners keep left and top as they are and only set size
                    // from the pointer; dragging left of the left edge just gives width 5.
                    element.Width = Math.Max(x - Canvas.GetLeft(element), 5);
                    element.Height = Math.Max((Canvas.GetTop(element) + element.Height) - y, 5);
                    Canvas.SetTop(element, Math.Min((Canvas.GetTop(element) + element.Height) - 5, y));
                } else if (this.selectedPoint == "BottomLeftPoint") {
                    element.Width = Math.Max((Canvas.GetLeft(element) + element.Width) - x, 5);
                    Canvas.SetLeft(element, Math.Min((Canvas.GetLeft(element) + element.Width) - 5, x));
                    element.Height = Math.Max(y - Canvas.GetTop(element), 5);
                } else if (this.selectedPoint == "BottomRightPoint") {
                    element.Width = Math.Max(x - Canvas.GetLeft(element), 5);
                    element.Height = Math.Max(y - Canvas.GetTop(element), 5);
                }
            } else if (vm.SelectedItem is PolygonElement) {
                // Move Point of Polygon
                var polygon = vm.SelectedItem as PolygonElement;
                var x = position.X;
                var y = position.Y;

                int i;
                // Polygon anchors are named Point followed by the vertex index, so Point3 selects
                // index 3.
                if (this.selectedPoint.StartsWith("Point") &&
                    int.TryParse(this.selectedPoint.Substring(5), out i)) {
                    var np = new Point(x, y);
                    // Inserting the new point at i and then removing i + 1 replaces the vertex at
                    // index i in place.
                    polygon.Points.Insert(i, np);
                    polygon.Points.RemoveAt(i + 1);
                }

                // Update the Adorners
                var adorners = AdornerLayer.GetAdornerLayer(vm.SelectedItem as Visual).GetAdorners(vm.SelectedItem);
                if (adorners != null) {
                    foreach (FrameworkElementAdorner a in adorners.ToList()) {
                        a.InvalidateVisual();
                    }
                }
            }
        }

        /// <summary>
        /// Resizes the shape under construction from drawStartPoint to the pointer; a line just
        /// moves its end point.
        /// </summary>
        void mouseMoveWhileCreatingObject(Point position) {
            if (this.tempObject == null)
                return;
            if (this.tempObject is LineElement) {
                // Add Line
                var line = this.tempObject as LineElement;
                line.EndPoint = position;
            }
            else if (this.tempObject is RectangleElement || this.tempObject is EllipseElement ||
                      this.tempObject is TextElement) {
                // Add Rectangle, Ellipse, Text
                var x = this.drawStartPoint.X;
                var y = this.drawStartPoint.Y;

                var eX = position.X;
                var eY = position.Y;

                // Taking the minimum of both corners lets the drag go in any direction: start
                // (100,100) and pointer (60,130) give left 60, top 100, width 40, height 30.
                Canvas.SetLeft(tempObject, Math.Min(eX, x));
                Canvas.SetTop(tempObject, Math.Min(eY, y));

                // A minimum of 5 keeps a barely dragged shape visible and grabbable.
                tempObject.Width = Math.Max(Math.Abs(eX - x), 5);
                tempObject.Height = Math.Max(Math.Abs(eY - y), 5);
            }
            else if (this.tempObject is PolygonElement) {
                // Add Polygon
                var polygon = this.tempObject as PolygonElement;
                if (polygon.Points.Count > 0) {
                    Point lastPoint = polygon.Points.Last();
                    lastPoint.X = position.X;
                    lastPoint.Y = position.Y;
                }
            }
        }

        /// <summary>
        /// Highlights the selected child with a blue glow and adorners, and strips both from every
        /// other child.
        /// </summary>
        void setSelectItem() {
            foreach (FrameworkElement s in canvas.Children) {
                if (s == vm.SelectedItem) {
                    var effect = new DropShadowEffect();
                    // The blur is divided by the zoom because the canvas is scaled by it: at zoom
                    // 2 the radius is 5, which scales back to about 10 on screen.
                    effect.BlurRadius = 10 / sliderZoom.Value;
                    effect.Color = Colors.Blue;
                    effect.ShadowDepth = 0;
                    effect.Opacity = 1;
                    s.Effect = effect;

                    addAdorners(s);
                } else {
                    s.Effect = null;

                    removeAdorners(s);
                }
            }
        }

        /// <summary>
        /// Adds a FrameworkElementAdorner to the element; pressing on it records which anchor was
        /// hit and starts the point-moving handler.
        /// </summary>
        void addAdorners(FrameworkElement s) {
            var layer = AdornerLayer.GetAdornerLayer(s);
            var adorner = new FrameworkElementAdorner(s) { Zoom = sliderZoom.Value };
            
            adorner.MouseDown += (sender, e) => {
                if (vm.SelectedItem != null && vm.SelectButtonSelected) {
                    var fwa = sender as FrameworkElementAdorner;
                    // FindAnchorAt maps the press position, in adorner coordinates, to the anchor
                    // name that mouseMoveWhileMovingPoint checks.
                    this.selectedPoint = fwa.FindAnchorAt(e.GetPosition(fwa));
                    this.canvas.PreviewMouseMove += canvas_PreviewMouseMoveMovePoint;
                } else {
                    this.selectedPoint = null;
                    this.canvas.PreviewMouseMove += canvas_PreviewMouseMoveMovePoint;
                }
            };
            adorner.MouseUp += (sender, e) => {
                this.selectedPoint = null;
                this.canvas.PreviewMouseMove += canvas_PreviewMouseMoveMovePoint;
            };
            
            layer.Add(adorner);
        }

        /// <summary>
        /// Removes every adorner from the element; the list is copied first so removal does not
        /// disturb the enumeration.
        /// </summary>
        static void removeAdorners(FrameworkElement s) {
            var layer = AdornerLayer.GetAdornerLayer(s);
            var adorners = layer.GetAdorners(s);
            if (adorners != null) {
                foreach (Adorner a in adorners.ToList()) {
                    layer.Remove(a);
                }
            }
        }
        #endregion

        private void sliderZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            zoomChanged();
        }

        private void zoomChanged() {
            // The slider can raise ValueChanged while InitializeComponent is still running, before
            // the canvas or the view model exists.
            if (this.canvas == null || this.vm == null)
                return;

            var t = new ScaleTransform(sliderZoom.Value, sliderZoom.Value);
            // LayoutTransform scales the canvas and makes layout take up the scaled size, so an
            // enclosing scroll area can follow the zoom.
            this.canvas.LayoutTransform = t;

            // Only the selected item has adorners and a glow, so only it needs its anchor zoom and
            // blur updated.
            if (vm.SelectedItem != null) {
                // Update the Adorners
                var adorners = AdornerLayer.GetAdornerLayer(vm.SelectedItem).GetAdorners(vm.SelectedItem);
                if (adorners != null) {
                    foreach (FrameworkElementAdorner a in adorners.ToList()) {
                        a.Zoom = sliderZoom.Value;
                    }
                }

                if (vm.SelectedItem.Effect != null && vm.SelectedItem.Effect is DropShadowEffect) {
                    (vm.SelectedItem.Effect as DropShadowEffect).BlurRadius = 10 / sliderZoom.Value;
                }
            }
        }

        /// <summary>
        /// Prints the canvas as shown, after the user confirms the print dialog.
        /// </summary>
        private void PrintButton_Click(object sender, RoutedEventArgs e) {
            var dlg = new System.Windows.Controls.PrintDialog();
            if (dlg.ShowDialog() == true) {
                dlg.PrintVisual(this.canvas, "printing as visual");
            }
        }

    }
}
