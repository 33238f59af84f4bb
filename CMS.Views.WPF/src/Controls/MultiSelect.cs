/*
 * Setting SelectedItems on a Selector hooks two directions: the collection's CollectionChanged
 * copies the view model's list into the control, and the control's SelectionChanged copies the
 * control's selection into the list. Each copy runs through Sync, whose per-control IsSyncing flag
 * drops the change events that the copy itself raises, so the two directions do not echo back and
 * forth. CopyTo touches only the items that differ.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CMS.WPF.Controls
{
    /// <summary>
    /// Keeps a list or grid's selected items in step with a view model's collection (the module
    /// panels' SelectedX and SelectedFilterX lists): selecting in the control fills the collection,
    /// and the view model clearing or changing the collection changes the selection.
    /// </summary>
    public static class MultiSelect
    {
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.RegisterAttached(
            "SelectedItems", typeof(IList), typeof(MultiSelect), new PropertyMetadata(null, OnSelectedItemsChanged));

        /// <summary>
        /// Set while a copy runs, so a second copy started by that copy's own events returns at
        /// once.
        /// </summary>
        private static readonly DependencyProperty IsSyncingProperty = DependencyProperty.RegisterAttached(
            "IsSyncing", typeof(bool), typeof(MultiSelect), new PropertyMetadata(false));

        /// <summary>
        /// The handler given to the current collection, kept on the control so it can be unhooked
        /// when the collection is replaced.
        /// </summary>
        private static readonly DependencyProperty HandlerProperty = DependencyProperty.RegisterAttached(
            "Handler", typeof(NotifyCollectionChangedEventHandler), typeof(MultiSelect));

        public static IList GetSelectedItems(DependencyObject element) => (IList)element.GetValue(SelectedItemsProperty);

        public static void SetSelectedItems(DependencyObject element, IList value) => element.SetValue(SelectedItemsProperty, value);

        /// <summary>
        /// A DataGrid (a MultiSelector), or otherwise a ListBox.
        /// </summary>
        private static IList ControlItems(Selector selector) => selector is MultiSelector grid ? grid.SelectedItems : ((ListBox)selector).SelectedItems;

        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = (Selector)d;
            // Reads the attached list when the event fires, so it copies whatever collection is
            // attached at that moment.
            NotifyCollectionChangedEventHandler collectionChanged = (sender, args) => Sync(selector, () => CopyTo(GetSelectedItems(selector), ControlItems(selector)));
            if (e.OldValue is INotifyCollectionChanged oldItems)
            {
                oldItems.CollectionChanged -= (NotifyCollectionChangedEventHandler)selector.GetValue(HandlerProperty);
            }
            // Removed before being added, so replacing one list with another leaves a single
            // SelectionChanged handler, and a null list leaves none.
            selector.SelectionChanged -= Selector_SelectionChanged;
            if (e.NewValue is INotifyCollectionChanged newItems)
            {
                selector.SetValue(HandlerProperty, collectionChanged);
                newItems.CollectionChanged += collectionChanged;
            }
            if (e.NewValue != null)
            {
                selector.SelectionChanged += Selector_SelectionChanged;
                // On binding, the view model's list decides the control's first selection.
                Sync(selector, () => CopyTo((IList)e.NewValue, ControlItems(selector)));
            }
        }

        private static void Selector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selector = (Selector)sender;
            // Only the control's own selection, not that of a combo box in one of its rows.
            if (e.OriginalSource == selector)
            {
                Sync(selector, () => CopyTo(ControlItems(selector), GetSelectedItems(selector)));
            }
        }

        private static void Sync(Selector selector, System.Action copy)
        {
            if ((bool)selector.GetValue(IsSyncingProperty))
            {
                return;
            }
            // The finally resets the flag even when the copy throws, so later changes still sync.
            selector.SetValue(IsSyncingProperty, true);
            try
            {
                copy();
            }
            finally
            {
                selector.SetValue(IsSyncingProperty, false);
            }
        }

        /// <summary>
        /// Makes the target hold the items of the source, removing and adding only the difference.
        /// </summary>
        private static void CopyTo(IList source, IList target)
        {
            var items = new ArrayList(source);
            // Loops over a copy because items are removed from the target inside the loop. For
            // example, source A,B and target B,C removes C and adds A, and B stays selected
            // without a change event.
            foreach (var item in new ArrayList(target))
            {
                if (!items.Contains(item))
                {
                    target.Remove(item);
                }
            }
            foreach (var item in items)
            {
                if (!target.Contains(item))
                {
                    target.Add(item);
                }
            }
        }
    }
}
