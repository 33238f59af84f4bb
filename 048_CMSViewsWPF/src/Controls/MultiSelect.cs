using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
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
            selector.Loaded -= Selector_Loaded;
            selector.Loaded += Selector_Loaded;

            // Weak, so a list of a view model that outlives its panel keeps no panel alive.
            if (e.OldValue is INotifyCollectionChanged oldList)
            {
                CollectionChangedEventManager.RemoveHandler(oldList, GetResetHandler(selector));
            }
            if (e.NewValue is INotifyCollectionChanged newList)
            {
                CollectionChangedEventManager.AddHandler(newList, GetResetHandler(selector));
            }
        }

        /// <summary>
        /// A panel made anew for a view model (e.g. when its tab is shown again) selects what the
        /// list holds; what it does not show leaves the list.
        /// </summary>
        private static void Selector_Loaded(object sender, RoutedEventArgs e)
        {
            var selector = (Selector)sender;
            IList list = GetSelectedItems(selector);
            IList selected = (selector as ListBox)?.SelectedItems ?? (selector as MultiSelector)?.SelectedItems;
            if (list == null || selected == null)
            {
                return;
            }

            foreach (object item in list.Cast<object>().ToList())
            {
                if (!selector.Items.Contains(item))
                {
                    list.Remove(item);
                }
                else if (!selected.Contains(item))
                {
                    if ((selector as ListBox)?.SelectionMode == SelectionMode.Single)
                    {
                        selector.SelectedItem = item;
                    }
                    else
                    {
                        selected.Add(item);
                    }
                }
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
            "ResetHandler", typeof(EventHandler<NotifyCollectionChangedEventArgs>), typeof(MultiSelect));

        /// <summary>
        /// The handler, one per control and kept by it, that unselects all when the list is
        /// cleared.
        /// </summary>
        private static EventHandler<NotifyCollectionChangedEventArgs> GetResetHandler(Selector selector)
        {
            var handler = (EventHandler<NotifyCollectionChangedEventArgs>)selector.GetValue(ResetHandlerProperty);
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
