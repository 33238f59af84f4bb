using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CMS.WPF
{
    /// <summary>
    /// Finds the elements that contain an element.
    /// </summary>
    public static class WPFTreeHelper
    {
        /// <summary>
        /// The nearest element of type T above the child in the visual tree, e.g. the DataGrid
        /// of a cell; null when there is none.
        /// </summary>
        public static T GetVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            var parent = VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as T;
        }

        /// <summary>
        /// The nearest element of type T above the child, following the logical tree, else the
        /// visual tree; a context menu leads to the element it is opened for (PlacementTarget).
        /// Null when there is none.
        /// </summary>
        public static T GetParent<T>(DependencyObject child) where T : DependencyObject
        {
            var parent = GetParentObject(child);
            while (parent != null && !(parent is T))
            {
                parent = GetParentObject(parent);
            }

            return parent as T;
        }

        private static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child is ContextMenu menu)
            {
                return menu.PlacementTarget;
            }

            return LogicalTreeHelper.GetParent(child) ?? (child is Visual ? VisualTreeHelper.GetParent(child) : null);
        }
    }
}
