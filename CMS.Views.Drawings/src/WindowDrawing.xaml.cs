/*
 * Edits a drawing in a modal dialog whose view model lives in DataContext, exposed through
 * ViewModel. OK closes with true only if the window's BindingGroup commits. The versions grid
 * pushes its selected row into DrawingViewModel.CurrentDrawingVersion. Pressing a button first
 * commits pending edits and enables the next and previous buttons only if that commit succeeded.
 */
using CMS.ViewModels.Drawings;
using ES.Tools.Core.MVVM;
using System.Windows;
using DGC = System.Windows.Controls.DataGridCell;
using DG = System.Windows.Controls.DataGrid;
using System.Windows.Input;

namespace CMS.Views.Drawings
{
    public partial class WindowDrawing : Window, IView
    {
        public WindowDrawing()
        {
            InitializeComponent();
            Title = ResX.CMS.Drawing;
        }

        public IViewModel ViewModel
        {
            // Returns null when DataContext is not an IViewModel.
            get { return DataContext as IViewModel; }
            set { DataContext = value; }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // CommitEdit runs the group's validation rules and writes pending values to the
            // source; on failure DialogResult stays unset and the window stays open.
            if (BindingGroup.CommitEdit())
            {
                DialogResult = true;
            }
        }

        private void DataGridVersions_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            (DataContext as DrawingViewModel).CurrentDrawingVersion = (sender as System.Windows.Controls.DataGrid).SelectedItem as Model.DrawingVersion;
        }
        /// <summary>
        /// Pressing Delete empties the combo box's selection and closes its dropdown, so a bound
        /// value can be cleared from the keyboard.
        /// </summary>
        private void ComboBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                (sender as System.Windows.Controls.ComboBox).SelectedItem = null;
                (sender as System.Windows.Controls.ComboBox).IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// A preview handler tunnels before the button's Click, so edits are committed first; a
        /// failed commit sets EnableNextPreviousButtons to false.
        /// </summary>
        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (DataContext as DrawingViewModel).EnableNextPreviousButtons = BindingGroup.CommitEdit();
        }
    }
}
