using System;
using System.Collections.Generic;
using System.Linq;
using CMS.Model;

namespace CMS.ViewModels
{
    /// <summary>
    /// Keeps ISortableItem lists ordered by a zero-based, gap-free Order. The list position always
    /// follows Order after each change.
    /// </summary>
    public static class OptionsHelper
    {
        #region Utility Methods

        /// <summary>
        /// Possibilities to move up a item
        /// </summary>
        /// <typeparam name="T">The type of the sortable item</typeparam>
        /// <param name="item">The item of collection for checking</param>
        /// <param name="allItems">All items for checking</param>
        /// <returns>Boolean value based on Possibilities</returns>
        public static bool CanMoveUp<T>(T item, IList<T> allItems)
            where T : ISortableItem
        {
            // Relies on Order being zero-based; the item's position in the list is never checked.
            return allItems.Count > 1 && item.Order > 0;
        }

        /// <summary>
        /// Possibilities to move down sortable items
        /// </summary>
        /// <typeparam name="T">The type of the sortable item</typeparam>
        /// <param name="item">The item of collection for checking</param>
        /// <param name="allItems">The items for checking</param>
        /// <returns>Boolean value based on Possibilities</returns>
        public static bool CanMoveDown<T>(T item, IList<T> allItems)
            where T : ISortableItem
        {
            // Assumes Order values are exactly 0 to Count-1. An item with a gap or duplicate Order
            // can pass this check while MoveDown finds no neighbour.
            return allItems.Count > 1 && item.Order < allItems.Count - 1;
        }

        /// <summary>
        /// Moves the item in the list up.
        /// </summary>
        /// <param name="item">The item to move.</param>
        /// <param name="allItems">All items.</param>
        public static void MoveUp<T>(T item, IList<T> allItems)
            where T : ISortableItem
        {
            // Swaps Order with the item directly above it. When no item has Order-1 (a gap) this
            // does nothing rather than creating a duplicate.
            var otherItem = (ISortableItem)allItems.FirstOrDefault(x => x.Order == item.Order - 1);

            if (otherItem == null)
            {
                return;
            }
            otherItem.Order++;

            item.Order--;

            // Reorders the list in place by the new Order values, so bound views see the swap.
            RefreshList(allItems);
        }

        /// <summary>
        /// Moves the item down in the list.
        /// </summary>
        /// <param name="item">The item to move.</param>
        /// <param name="allItems">All items.</param>
        public static void MoveDown<T>(T item, IList<T> allItems)
            where T : ISortableItem
        {
            var otherItem = (ISortableItem)allItems.FirstOrDefault(x => x.Order == item.Order + 1);

            if (otherItem == null)
            {
                return;
            }

            otherItem.Order--;

            item.Order++;

            RefreshList(allItems);
        }

        /// <summary>
        /// Sorts the items in the given list (Order-based).
        /// </summary>
        /// <param name="allItems">All items.</param>
        public static void Sort<T>(IList<T> allItems)
            where T : ISortableItem
        {
            // Sorts a copy by ToString text in the current culture, then renumbers 0 to n-1.
            // Example: items showing "b", "a", "c" get Order 1, 0, 2.
            var list = new List<ISortableItem>(allItems.Cast<ISortableItem>());

            list.Sort(CompareOption);

            for (var i = 0; i < list.Count; i++)
            {
                if (list[i].Order != i)
                {
                    list[i].Order = i;
                }
            }

            RefreshList(allItems);
        }

        /// <summary>
        /// Sorts the items in the given list based on the given object property.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="property">The property.</param>
        /// <exception cref="System.ApplicationException"></exception>
        public static void Sort<T>(IList<T> items, string property)
            where T : ISortableItem
        {
            // An empty list is a no-op and skips the property check, so a bad property name only
            // fails when items exist.
            if (items.Count <= 0)
            {
                return;
            }

            var item = items.First();

            if (item.GetType().GetProperty(property) == null)
            {
                throw new ApplicationException(property + " not found.");
            }

            // The property is looked up on each item's runtime type. Its values must be mutually
            // comparable, otherwise OrderBy throws.
            var list = items.OrderBy(o => o.GetType().GetProperty(property).GetValue(o, null)).ToList();

            for (var i = 0; i < list.Count; i++)
            {
                item = list[i];

                if (item.Order != i)
                {
                    item = list[i];
                    item.Order = i;
                }
            }

            RefreshList(items);
        }

        private static void RefreshList<T>(IList<T> list)
            where T : ISortableItem
        {
            // Copies first because the list is cleared before refilling. Each Clear and Add raises
            // its own change notification on observable lists.
            var attayCopy = new List<T>(list);
            list.Clear();

            foreach (var item in attayCopy.OrderBy(x => x.Order))
            {
                list.Add(item);
            }
        }

        private static int CompareOption(ISortableItem x, ISortableItem y)
        {
            if (x is null)
            {
                if (y is null)
                {
                    // If x is null and y is null, they're
                    // equal.
                    return 0;
                }
                // If x is null and y is not null, y
                // is greater.
                return -1;
            }
            // If x is not null...
            // ...and y is null, x is greater.
            if (y is null)
            {
                return 1;
            }
            // Null sorts first. The order depends on each item's ToString text and the current UI
            // culture.
            return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
        }

        #endregion Utility Methods
    }
}
