/*
 * Edits a drawing version in a modal dialog. OK closes with true only if the window's BindingGroup
 * commits, and Cancel closes with false. The changes grid and the files grid push their selected
 * rows into DrawingVersionViewModel's CurrentDrawingChange and CurrentDrawingFile. A selected item
 * that is not of the expected model type is stored as null.
 */
using CMS.ViewModels.Drawings;
using ES.Tools.Core.MVVM;
using System.Windows;

namespace CMS.Views.Drawings
{
    public partial class WindowDrawingVersion : Window, IView
    {
        public WindowDrawingVersion()
        {
            InitializeComponent();
            Title = ResX.CMS.DrawingVersion;
        }

        public IViewModel ViewModel
        {
            get { return DataContext as IViewModel; }
            set { DataContext = value; }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // A failed commit leaves DialogResult unset, so invalid input keeps the dialog open.
            if (BindingGroup.CommitEdit())
            {
                DialogResult = true;
            }
        }

        private void DataGridChanges_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            (DataContext as DrawingVersionViewModel).CurrentDrawingChange = (sender as System.Windows.Controls.DataGrid).SelectedItem as Model.DrawingChange;
        }
        /// <summary>
        /// Delete clears the combo box's selection and closes its dropdown, letting the bound value
        /// be set back to empty.
        /// </summary>
        private void ComboBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                (sender as System.Windows.Controls.ComboBox).SelectedItem = null;
                (sender as System.Windows.Controls.ComboBox).IsDropDownOpen = false;
            }
        }
        private void DataGridFiles_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            (DataContext as DrawingVersionViewModel).CurrentDrawingFile = (sender as System.Windows.Controls.DataGrid).SelectedItem as Model.DrawingFile;
        }
    }
}
