using System;

namespace CMS.Tools.General
{
    /// <summary>
    /// Asks the handler for an item; the handler sets <see cref="Item"/> or <see cref="Cancel"/>.
    /// </summary>
    public class CancellableRequestItemEventArgs<T> : EventArgs
    {
        public T Item { get; set; }

        public bool Cancel { get; set; }
    }
}
