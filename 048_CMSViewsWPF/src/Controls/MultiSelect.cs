using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CMS.WPF.Controls
{
    /// <summary>
    /// Keeps a view model's list of selected items (e.g. a module's SelectedPhotos or a filter's
    /// SelectedFilterDates) in step with the items selected in a list box or data grid: a
    /// selection adds to the list and an unselection removes from it; when the view model clears
    /// the list, the control unselects all.
    /// </summary>
    public static class MultiSelect
    {
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.RegisterAttached(
            "SelectedItems", typeof(IList), typeof(MultiSelect), new PropertyMetadata(null, OnSelectedItemsChanged));

        public static IList GetSelectedItems(DependencyObject element)
        {
            return (IList)element.GetValue(SelectedItemsProperty);
        }

        public static void SetSelectedItems(DependencyObject element, IList value)
        {
            element.SetValue(SelectedItemsProperty, value);
        }

        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is Selector selector))
            {
                return;
            }

            selector.SelectionChanged -= Selector_SelectionChanged;
            selector.SelectionChanged += Selector_SelectionChanged;

            if (e.OldValue is INotifyCollectionChanged oldList)
            {
                oldList.CollectionChanged -= GetResetHandler(selector);
            }
            if (e.NewValue is INotifyCollectionChanged newList)
            {
                newList.CollectionChanged += GetResetHandler(selector);
            }
        }

        private static void Selector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selections of controls inside the items (e.g. a combo box in a cell) bubble up
            // here too; only the control's own count.
            IList list = GetSelectedItems((DependencyObject)sender);
            if (list == null || e.OriginalSource != sender)
            {
                return;
            }

            foreach (object item in e.RemovedItems)
            {
                list.Remove(item);
            }
            foreach (object item in e.AddedItems)
            {
                if (!list.Contains(item))
                {
                    list.Add(item);
                }
            }
        }

        private static readonly DependencyProperty ResetHandlerProperty = DependencyProperty.RegisterAttached(
            "ResetHandler", typeof(NotifyCollectionChangedEventHandler), typeof(MultiSelect));

        /// <summary>
        /// The handler, one per control, that unselects all when the list is cleared.
        /// </summary>
        private static NotifyCollectionChangedEventHandler GetResetHandler(Selector selector)
        {
            var handler = (NotifyCollectionChangedEventHandler)selector.GetValue(ResetHandlerProperty);
            if (handler == null)
            {
                handler = (sender, e) =>
                {
                    if (e.Action == NotifyCollectionChangedAction.Reset)
                    {
                        (selector as ListBox)?.UnselectAll();
                        (selector as MultiSelector)?.UnselectAll();
                    }
                };
                selector.SetValue(ResetHandlerProperty, handler);
            }
            return handler;
        }
    }
}
