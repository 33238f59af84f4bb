using System;
using ES.Tools.Core.MVVM;

namespace CMS.WPF.MVVM
{
    /// <summary>
    /// An item with a check box in a selection list: the item, the name shown for it and whether
    /// it is selected.
    /// </summary>
    public class SelectableItem<T> : NotifyObject
    {
        private readonly string name;

        private bool isSelected;

        public SelectableItem(T item, string name = null)
        {
            Item = item;
            this.name = name;
        }

        /// <summary>
        /// Raised each time IsSelected changes.
        /// </summary>
        public event EventHandler SelectionChanged;

        public T Item { get; }

        /// <summary>
        /// The name given to the constructor; without one, the item's text.
        /// </summary>
        public string Name
        {
            get
            {
                return name ?? Item?.ToString();
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged();
                    SelectionChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}
