/*
 * A tree node that wraps one item, tells bindings when it is expanded or selected, and sets Parent
 * on every node added to its Children.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace CMS.Tools.General
{
    /// <summary>
    /// A node of a tree view that wraps an item. A node added to <see cref="Children"/> gets this
    /// node as its <see cref="Parent"/>.
    /// </summary>
    public class TreeViewContainerItem<T> : INotifyPropertyChanged
    {
        bool isExpanded;
        bool isSelected;

        public TreeViewContainerItem(T item)
        {
            Item = item;
            // Children is created by its field initializer, which runs before this body, so the
            // handler can be attached here. Only added nodes are handled, so a removed node keeps
            // its Parent, and Clear, which reports no new items, changes no Parent.
            Children.CollectionChanged += (sender, e) =>
            {
                if (e.NewItems != null)
                {
                    foreach (TreeViewContainerItem<T> child in e.NewItems)
                    {
                        child.Parent = this;
                    }
                }
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public T Item { get; }

        public TreeViewContainerItem<T> Parent { get; private set; }

        public ObservableCollection<TreeViewContainerItem<T>> Children { get; } = new ObservableCollection<TreeViewContainerItem<T>>();

        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                // PropertyChanged is raised on every set, even when the value stays the same;
                // IsSelected does the same.
                isExpanded = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsExpanded)));
            }
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }
    }
}
