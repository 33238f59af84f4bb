/*
 * Lays out a QC matrix in a dialog, with locations as rows, checks as columns and each QC item as
 * a cell placed in a grid by row and column index. Setting ViewModel builds the row header, column
 * header and main grids from the view model's lists, then follows its add events to append headers
 * and cells. The mouse handlers write the view model's selection properties so that only one of
 * item, location or check is selected. PropertyChanged then repaints the cell backgrounds from
 * that selection. Scrolling in the main viewer is copied to the separate header viewers.
 */
#region Using

#region .NET
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
#endregion

#region Engine
using ES.Tools.Core.MVVM;
#endregion

#region CMS
using CMS.Model;
using CMS.Tools.General;
using CMS.ViewModels.QC;
using ColumnDefinition = System.Windows.Controls.ColumnDefinition;
#endregion

#endregion

namespace CMS.Views.QC
{
    public partial class WindowQCMatrix : Window, IView
    {
        #region Ctors

        public WindowQCMatrix()
            : base()
        {
            this.InitializeComponent();

            this.Title = CMS.ResX.CMS.QCItem;

            // Focus is set on Loaded, so the name box has keyboard focus once the window is shown.
            this.Loaded += (sender, args) =>
                Keyboard.Focus(this.TextBoxName);
        }

        #endregion

        #region IView

        public ES.Tools.Core.MVVM.IViewModel ViewModel
        {
            get { return DataContext as IViewModel; }
            // Init needs a QCMatrixViewModel; a view model of any other type reaches Init as null.
            set
            {
                DataContext = value;
                Init(DataContext as QCMatrixViewModel);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Definitions are cleared first so that the row and column counts match only this view
        /// model's Locations and Checks.
        /// </summary>
        private void Init(QCMatrixViewModel viewModel)
        {
            this.RowHeaderGrid.RowDefinitions.Clear();
            this.ColumnHeaderGrid.ColumnDefinitions.Clear();
            this.MainGrid.RowDefinitions.Clear();
            this.MainGrid.ColumnDefinitions.Clear();

            for (var i = 0; i < viewModel.Locations.Count; i++)
                AddRowHeader(viewModel.Locations[i]);

            for (var i = 0; i < viewModel.Checks.Count; i++)
                AddColumnHeader(viewModel.Checks[i]);

            // Cells are placed after all definitions exist, because a Grid puts a child whose
            // index exceeds its definitions into the last row or column. For example, GetItem(2,
            // 3) lands at row 2, column 3, matching Locations[2] and Checks[3].
            for (var i = 0; i < viewModel.Locations.Count; i++)
                for (var j = 0; j < viewModel.Checks.Count; j++)
                    AddItem(viewModel.GetItem(i, j), i, j);

            // Later additions update the grids incrementally. New headers append a definition at
            // the end, so a row or column must be added at the end of its list, and before the
            // items that use it, for the indices to stay aligned.
            viewModel.ColumnAdded += (sender, args) => AddColumnHeader(args.Item);
            viewModel.RowAdded += (sender, args) => AddRowHeader(args.Item);
            viewModel.ItemAdded += (sender, args) => AddItem(args.Item);

            viewModel.ColumnDeleted += (sender, args) => RemoveColumnHeader(args.Item);
            viewModel.RowDeleted += (sender, args) => RemoveRowHeader(args.Item);
            viewModel.ItemDeleted += (sender, args) => RemoveItem(args.Item);

            ((NotifyObject)viewModel).PropertyChanged += ViewModel_PropertyChanged;
        }

        #region Add

        /// <summary>
        /// The column is the index of the item's Check in Checks. The row is the location whose
        /// WBSItem ID and location string match the item's. First throws InvalidOperationException
        /// when no location matches, and a check missing from Checks gives -1, which Grid.SetColumn
        /// rejects.
        /// </summary>
        private void AddItem(QCItem qcItem)
        {
            var j = (DataContext as QCMatrixViewModel).Checks.IndexOf(qcItem.Check);
            var i = (DataContext as QCMatrixViewModel).Locations.IndexOf((DataContext as QCMatrixViewModel).Locations.First(x => x.Item1.ID == qcItem.WBSItem.ID && x.Item2 == qcItem.Location));
            AddItem(qcItem, i, j);
        }

        /// <summary>
        /// The resource lookup must yield a new control on each call, since an element can have
        /// only one parent. The QCItem set as DataContext is what the selection highlighting
        /// compares against.
        /// </summary>
        private void AddItem(QCItem qcItem, int i, int j)
        {
            var control = (UserControl)Resources["ItemTemplate"];
            MainGrid.Children.Add(control);

            Grid.SetRow(control, i);
            Grid.SetColumn(control, j);

            control.DataContext = qcItem;
        }

        /// <summary>
        /// Both the header grid and the main grid get a 100-pixel column, so each header stays
        /// above its cells. The header goes into the column just added: with 3 checks already
        /// present, the new column's index is 3.
        /// </summary>
        private void AddColumnHeader(string check)
        {
            var control = (UserControl)Resources["ColumnHeaderTemplate"];

            var columnDefinition = new ColumnDefinition()
                {
                    Width = new GridLength(100)
                };
            this.ColumnHeaderGrid.ColumnDefinitions.Add(columnDefinition);
            this.MainGrid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(100)
            });

            this.ColumnHeaderGrid.Children.Add(control);

            Grid.SetColumn(control, this.ColumnHeaderGrid.ColumnDefinitions.IndexOf(columnDefinition));

            control.DataContext = check;
        }

        /// <summary>
        /// Mirrors AddColumnHeader for rows, with 100-pixel rows in both the header grid and the
        /// main grid.
        /// </summary>
        private void AddRowHeader(Tuple<WBSItem, string> location)
        {
            var control = (UserControl)Resources["RowHeaderTemplate"];

            var rowDefinition = new RowDefinition()
            {
                Height = new GridLength(100)
            };
            this.RowHeaderGrid.RowDefinitions.Add(rowDefinition);
            this.MainGrid.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(100)
            });

            this.RowHeaderGrid.Children.Add(control);

            Grid.SetRow(control, this.RowHeaderGrid.RowDefinitions.IndexOf(rowDefinition));

            control.DataContext = location;
        }

        #endregion

        #region Remove

        private void RemoveItem(QCItem item)
        {
            var control = this.MainGrid.Children.OfType<UserControl>().FirstOrDefault(x => x.Tag == item);
        }

        private void RemoveColumnHeader(string check)
        {
            var control = this.ColumnHeaderGrid.Children.OfType<UserControl>().FirstOrDefault(x => x.Tag.ToString() == check);
        }

        private void RemoveRowHeader(Tuple<WBSItem, string> location)
        {
            var control = this.RowHeaderGrid.Children.OfType<UserControl>().FirstOrDefault(x =>
                (x.Tag as Tuple<WBSItem, string>).Item1 == location.Item1 && (x.Tag as Tuple<WBSItem, string>).Item2 == location.Item2);
        }

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Setting DialogResult closes a window opened with ShowDialog and returns the value to the
        /// caller.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// Smooth Scrolling (both row and column headers scrolling with the MainScrollViewer)
        /// </summary>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Events from any other viewer are ignored, so the header scrolls made below do not
            // drive this handler again.
            if (sender as ScrollViewer != this.MainScrollViewer)
                return;

            // Column headers follow only the horizontal offset and row headers only the vertical
            // offset, so each header scrolls along its own axis.
            this.ColumnHeaderScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
            this.RowHeaderScrollViewer.ScrollToVerticalOffset(e.VerticalOffset);
        }

        /// <summary>
        /// Item selection
        /// </summary>
        private void Item_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Location and check are cleared before the item is set, so that only one kind of
            // selection is active. Because each change repaints every cell, the last repaint
            // reflects the item just chosen.
            var control = sender as UserControl;
            if (control != null)
            {
                // A Ctrl-click while any item is selected only clears the selection, whichever
                // cell was clicked.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    if ((this.DataContext as QCMatrixViewModel).SelectedItem != null)
                    {
                        (this.DataContext as QCMatrixViewModel).SelectedItem = null;
                        return;
                    }

                (this.DataContext as QCMatrixViewModel).SelectedLocation = null;
                (this.DataContext as QCMatrixViewModel).SelectedCheck = null;

                (this.DataContext as QCMatrixViewModel).SelectedItem = control.DataContext as QCItem;

                // The first click of a double click has already selected this item, so the edit
                // command acts on it.
                if (e.ClickCount == 2)
                    if ((this.DataContext as QCMatrixViewModel).EditItemCommand.CanExecute(null))
                        (this.DataContext as QCMatrixViewModel).EditItemCommand.Execute(null);
            }
        }

        /// <summary>
        /// RowHeader selection
        /// </summary>
        private void RowHeader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Row header selection: clears the item and check selections, then stores the header's
            // location tuple as SelectedLocation.
            var control = sender as UserControl;
            if (control != null)
            {
                // A Ctrl-click clears any selected location and ends the handling.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    if ((this.DataContext as QCMatrixViewModel).SelectedLocation != null)
                    {
                        (this.DataContext as QCMatrixViewModel).SelectedLocation = null;
                        return;
                    }

                (this.DataContext as QCMatrixViewModel).SelectedCheck = null;
                (this.DataContext as QCMatrixViewModel).SelectedItem = null;

                (this.DataContext as QCMatrixViewModel).SelectedLocation = control.DataContext as Tuple<WBSItem, string>;

                // A double click runs EditRowCommand on the row just selected, if the command
                // allows it.
                if (e.ClickCount == 2)
                    if ((this.DataContext as QCMatrixViewModel).EditRowCommand.CanExecute(null))
                        (this.DataContext as QCMatrixViewModel).EditRowCommand.Execute(null);
            }
        }

        /// <summary>
        /// ColumnHeader selection
        /// </summary>
        private void ColumnHeader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Column header selection: the check is stored as the text of the header's
            // DataContext.
            var control = sender as UserControl;
            if (control != null)
            {
                // A Ctrl-click clears any selected check and ends the handling.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    if ((this.DataContext as QCMatrixViewModel).SelectedCheck != null)
                    {
                        (this.DataContext as QCMatrixViewModel).SelectedCheck = null;
                        return;
                    }

                (this.DataContext as QCMatrixViewModel).SelectedLocation = null;
                (this.DataContext as QCMatrixViewModel).SelectedItem = null;

                (this.DataContext as QCMatrixViewModel).SelectedCheck = control.DataContext.ToString();

                // A double click runs EditColumnCommand on the column just selected, if the
                // command allows it.
                if (e.ClickCount == 2)
                    if ((this.DataContext as QCMatrixViewModel).EditColumnCommand.CanExecute(null))
                        (this.DataContext as QCMatrixViewModel).EditColumnCommand.Execute(null);
            }
        }

        /// <summary>
        /// ViewModel PropertyChanged
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A cell is highlighted when its DataContext is the same object as SelectedItem; every
            // other cell is reset to white.
            if (e.PropertyName == "SelectedItem")
            {
                foreach (UserControl child in this.MainGrid.Children.OfType<UserControl>())
                    child.Background = (this.DataContext as QCMatrixViewModel).SelectedItem != null && child.DataContext == (DataContext as QCMatrixViewModel).SelectedItem
                        ? Brushes.LightBlue
                        : Brushes.White;
            }
            else if (e.PropertyName == "SelectedLocation")
            {
                // Every cell of the selected row is highlighted. WBSItem is compared by reference
                // and the location string by value.
                foreach (UserControl child in this.MainGrid.Children.OfType<UserControl>())
                    child.Background = (this.DataContext as QCMatrixViewModel).SelectedLocation != null
                        && (child.DataContext as QCItem).WBSItem == (DataContext as QCMatrixViewModel).SelectedLocation.Item1
                        && (child.DataContext as QCItem).Location == (DataContext as QCMatrixViewModel).SelectedLocation.Item2
                        ? Brushes.LightBlue
                        : Brushes.White;
            }
            else if (e.PropertyName == "SelectedCheck")
            {
                // Every cell whose Check text equals SelectedCheck is highlighted, which marks one
                // whole column.
                foreach (UserControl child in this.MainGrid.Children.OfType<UserControl>())
                    child.Background = (this.DataContext as QCMatrixViewModel).SelectedCheck != null
                        && (child.DataContext as QCItem).Check == (DataContext as QCMatrixViewModel).SelectedCheck
                        ? Brushes.LightBlue
                        : Brushes.White;
            }
        }

        #endregion
    }
}
