using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace CMS.WPF.Controls
{
    /// <summary>
    /// The data grid of the module panels and dialogs; its columns are the tagged column types
    /// DataGridTextColumnEx and DataGridCheckBoxColumnEx that the view models build, bound through
    /// <see cref="ColumnsSource"/> (a module view model's Columns).
    /// </summary>
    public class DataGridEx : DataGrid
    {
        public static readonly DependencyProperty ColumnsSourceProperty = DependencyProperty.Register(
            nameof(ColumnsSource), typeof(ObservableCollection<DataGridColumn>), typeof(DataGridEx),
            new PropertyMetadata(null, (d, e) => ((DataGridEx)d).OnColumnsSourceChanged(e)));

        /// <summary>
        /// The grid that shows a column: a column belongs to one grid at a time, and a module's
        /// panel is made anew each time its tab is shown.
        /// </summary>
        private static readonly ConditionalWeakTable<DataGridColumn, DataGridEx> owners = new ConditionalWeakTable<DataGridColumn, DataGridEx>();

        public DataGridEx()
        {
            this.AutoGenerateColumns = false;
        }

        /// <summary>
        /// The columns the grid shows, kept in step with the collection.
        /// </summary>
        public ObservableCollection<DataGridColumn> ColumnsSource
        {
            get => (ObservableCollection<DataGridColumn>)this.GetValue(ColumnsSourceProperty);
            set => this.SetValue(ColumnsSourceProperty, value);
        }

        private void OnColumnsSourceChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is ObservableCollection<DataGridColumn> oldColumns)
            {
                oldColumns.CollectionChanged -= this.ColumnsSource_CollectionChanged;
            }

            if (e.NewValue is ObservableCollection<DataGridColumn> newColumns)
            {
                newColumns.CollectionChanged += this.ColumnsSource_CollectionChanged;
            }

            this.ShowColumns();
        }

        private void ColumnsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.ShowColumns();
        }

        /// <summary>
        /// Shows the columns in the order of their display indexes, taking them from the grid that
        /// showed them before.
        /// </summary>
        private void ShowColumns()
        {
            var columns = (this.ColumnsSource ?? new ObservableCollection<DataGridColumn>()).OrderBy(x => x.DisplayIndex).ToList();
            this.Columns.Clear();
            for (int i = 0; i < columns.Count; i++)
            {
                if (owners.TryGetValue(columns[i], out var owner) && owner != this)
                {
                    owner.Columns.Remove(columns[i]);
                }

                owners.AddOrUpdate(columns[i], this);
                columns[i].DisplayIndex = i;
                this.Columns.Add(columns[i]);
            }
        }
    }
}
