/*
 * Carries one item of any type, fixed at construction.
 */
using System;

namespace CMS.Tools.General
{
    public class ItemEventArgs<T> : EventArgs
    {
        public ItemEventArgs(T item)
        {
            Item = item;
        }

        public T Item { get; }
    }
}
