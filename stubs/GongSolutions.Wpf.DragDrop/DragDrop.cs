// Stand-in for gong-wpf-dragdrop (namespace GongSolutions.Wpf.DragDrop, XAML namespace
// urn:gong-wpf-dragdrop): attached properties that let an items control drag its items and hand what
// is dragged over it to a view model's IDropTarget, and the types those view models use.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("urn:gong-wpf-dragdrop", "GongSolutions.Wpf.DragDrop")]

namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropTarget
    {
        void DragEnter(IDropInfo dropInfo);

        void DragOver(IDropInfo dropInfo);

        void DragLeave(IDropInfo dropInfo);

        void Drop(IDropInfo dropInfo);
    }

    public interface IDropInfo
    {
        /// <summary>
        /// The dragged item when it comes from a drag source of this library, else the dragged
        /// data object (e.g. files from the Explorer).
        /// </summary>
        object Data { get; }

        /// <summary>
        /// The item under the mouse, or null.
        /// </summary>
        object TargetItem { get; }

        RelativeInsertPosition InsertPosition { get; }

        /// <summary>
        /// One of DropTargetAdorners, shown on the target item; null shows none.
        /// </summary>
        Type DropTargetAdorner { get; set; }

        /// <summary>
        /// What a drop would do; None refuses it.
        /// </summary>
        DragDropEffects Effects { get; set; }
    }

    /// <summary>
    /// Where the mouse is on the target item: its upper or lower half, and, in a tree, its middle
    /// half as well, which means "into the item".
    /// </summary>
    [Flags]
    public enum RelativeInsertPosition
    {
        None = 0,
        BeforeTargetItem = 1,
        AfterTargetItem = 2,
        TargetItemCenter = 4
    }

    public static class DropTargetAdorners
    {
        /// <summary>
        /// A line above or below the target item.
        /// </summary>
        public static Type Insert => typeof(InsertAdorner);

        /// <summary>
        /// A frame around the target item.
        /// </summary>
        public static Type Highlight => typeof(HighlightAdorner);
    }

    public static class DragDrop
    {
        private const string DataFormat = "GongSolutions.Wpf.DragDrop";

        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, IsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, IsDropTargetChanged));

        /// <summary>
        /// Receives what is dragged over the element; without it the element's DataContext does,
        /// if it is an IDropTarget.
        /// </summary>
        public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached(
            "DropHandler", typeof(IDropTarget), typeof(DragDrop));

        private static Point dragStart;
        private static object dragItem;
        private static Adorner adorner;

        public static bool GetIsDragSource(UIElement element) => (bool)element.GetValue(IsDragSourceProperty);

        public static void SetIsDragSource(UIElement element, bool value) => element.SetValue(IsDragSourceProperty, value);

        public static bool GetIsDropTarget(UIElement element) => (bool)element.GetValue(IsDropTargetProperty);

        public static void SetIsDropTarget(UIElement element, bool value) => element.SetValue(IsDropTargetProperty, value);

        public static IDropTarget GetDropHandler(UIElement element) => (IDropTarget)element.GetValue(DropHandlerProperty);

        public static void SetDropHandler(UIElement element, IDropTarget value) => element.SetValue(DropHandlerProperty, value);

        private static void IsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.PreviewMouseLeftButtonDown -= Source_PreviewMouseLeftButtonDown;
            element.PreviewMouseMove -= Source_PreviewMouseMove;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += Source_PreviewMouseLeftButtonDown;
                element.PreviewMouseMove += Source_PreviewMouseMove;
            }
        }

        private static void IsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.AllowDrop = (bool)e.NewValue;
            element.PreviewDragEnter -= Target_DragEvent;
            element.PreviewDragOver -= Target_DragEvent;
            element.PreviewDragLeave -= Target_DragEvent;
            element.PreviewDrop -= Target_DragEvent;
            if ((bool)e.NewValue)
            {
                element.PreviewDragEnter += Target_DragEvent;
                element.PreviewDragOver += Target_DragEvent;
                element.PreviewDragLeave += Target_DragEvent;
                element.PreviewDrop += Target_DragEvent;
            }
        }

        private static void Source_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            dragStart = e.GetPosition(null);
            dragItem = GetItem(e.OriginalSource as DependencyObject, out _);
        }

        /// <summary>
        /// Starts dragging the pressed item once the mouse has moved the system's drag distance.
        /// </summary>
        private static void Source_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (dragItem == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            var moved = e.GetPosition(null) - dragStart;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            var item = dragItem;
            dragItem = null;
            System.Windows.DragDrop.DoDragDrop((DependencyObject)sender, new DataObject(DataFormat, item), DragDropEffects.Copy | DragDropEffects.Move);
        }

        private static void Target_DragEvent(object sender, DragEventArgs e)
        {
            var element = (UIElement)sender;
            var handler = GetDropHandler(element) ?? (element as FrameworkElement)?.DataContext as IDropTarget;
            if (handler == null)
            {
                return;
            }

            var info = new DropInfo(e);
            if (e.RoutedEvent == UIElement.PreviewDragEnterEvent)
            {
                handler.DragEnter(info);
            }
            else if (e.RoutedEvent == UIElement.PreviewDragOverEvent)
            {
                handler.DragOver(info);
            }
            else if (e.RoutedEvent == UIElement.PreviewDragLeaveEvent)
            {
                handler.DragLeave(info);
            }
            else
            {
                handler.Drop(info);
            }
            e.Effects = info.Effects;
            e.Handled = true;
            ShowAdorner(info);
        }

        private static void ShowAdorner(DropInfo info)
        {
            if (adorner != null)
            {
                AdornerLayer.GetAdornerLayer(adorner.AdornedElement)?.Remove(adorner);
                adorner = null;
            }
            var layer = info.Container == null ? null : AdornerLayer.GetAdornerLayer(info.Container);
            if (info.DropTargetAdorner != null && layer != null)
            {
                adorner = (Adorner)Activator.CreateInstance(info.DropTargetAdorner, info.Container, info.InsertPosition);
                layer.Add(adorner);
            }
        }

        /// <summary>
        /// Finds the item container that holds the element (the innermost one in a tree) and its item.
        /// </summary>
        private static object GetItem(DependencyObject element, out FrameworkElement container)
        {
            while (element != null)
            {
                var owner = ItemsControl.ItemsControlFromItemContainer(element);
                if (owner != null)
                {
                    container = (FrameworkElement)element;
                    return owner.ItemContainerGenerator.ItemFromContainer(element);
                }
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            container = null;
            return null;
        }

        private class DropInfo : IDropInfo
        {
            public DropInfo(DragEventArgs e)
            {
                Data = e.Data.GetDataPresent(DataFormat) ? e.Data.GetData(DataFormat) : e.Data;
                TargetItem = GetItem(e.OriginalSource as DependencyObject, out var container);
                Container = container;
                if (container != null)
                {
                    // A tree item is measured by its header, not by the children below it.
                    var header = (container as TreeViewItem)?.Template?.FindName("PART_Header", container) as FrameworkElement ?? container;
                    var y = e.GetPosition(header).Y;
                    var height = header.ActualHeight;
                    InsertPosition = y < height / 2 ? RelativeInsertPosition.BeforeTargetItem : RelativeInsertPosition.AfterTargetItem;
                    if (container is TreeViewItem && y > height / 4 && y < height * 3 / 4)
                    {
                        InsertPosition |= RelativeInsertPosition.TargetItemCenter;
                    }
                }
            }

            public object Data { get; }

            public object TargetItem { get; }

            public FrameworkElement Container { get; }

            public RelativeInsertPosition InsertPosition { get; }

            public Type DropTargetAdorner { get; set; }

            public DragDropEffects Effects { get; set; }
        }
    }

    internal class InsertAdorner : Adorner
    {
        private readonly bool after;

        public InsertAdorner(UIElement adornedElement, RelativeInsertPosition position) : base(adornedElement)
        {
            after = position.HasFlag(RelativeInsertPosition.AfterTargetItem);
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var size = AdornedElement.RenderSize;
            var y = after ? size.Height : 0;
            drawingContext.DrawLine(new Pen(SystemColors.HighlightBrush, 2), new Point(0, y), new Point(size.Width, y));
        }
    }

    internal class HighlightAdorner : Adorner
    {
        public HighlightAdorner(UIElement adornedElement, RelativeInsertPosition position) : base(adornedElement)
        {
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(null, new Pen(SystemColors.HighlightBrush, 2), new Rect(AdornedElement.RenderSize));
        }
    }
}
