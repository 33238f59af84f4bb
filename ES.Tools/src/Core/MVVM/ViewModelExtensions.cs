using System.Collections;
using System.ComponentModel;
using System.Windows.Data;

namespace ES.Tools.Core.MVVM
{
    public static class ViewModelExtensions
    {
        /// <summary>
        /// The default collection view that WPF binds to the collection: sorting and filtering it
        /// changes what every bound control shows.
        /// </summary>
        public static CollectionView GetView(this IEnumerable collection) => CollectionViewSource.GetDefaultView(collection) as CollectionView;

        /// <summary>
        /// Adds a sort to the collection's default view.
        /// </summary>
        public static void AddSorting(this IEnumerable collection, SortDescription sorting) => collection.GetView().SortDescriptions.Add(sorting);
    }
}
