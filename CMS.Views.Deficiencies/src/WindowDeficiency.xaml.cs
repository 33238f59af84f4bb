/*
 * Dialog for editing a single deficiency, exposed through IView so callers can attach a view model
 * and show it modally. ViewModel is stored as the DataContext. OK and Cancel set DialogResult to
 * true or false, which ends ShowDialog with that value. In a combo box, Delete clears the current
 * choice.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CMS.Views.Deficiencies
{
    public partial class WindowDeficiency : Window, ES.Tools.Core.MVVM.IView
    {
        public WindowDeficiency()
        {
            InitializeComponent();

            Title = ResX.CMS.Deficiency;
        }

        #region IView

        /// <summary>
        /// Returns null if the DataContext holds anything other than an IViewModel.
        /// </summary>
        public ES.Tools.Core.MVVM.IViewModel ViewModel { get => DataContext as ES.Tools.Core.MVVM.IViewModel; set => DataContext = value; }

        bool? ES.Tools.Core.MVVM.IView.ShowDialog() => ShowDialog();
        Window ES.Tools.Core.MVVM.IView.Owner { get => Owner; set => Owner = value; }
        bool ES.Tools.Core.MVVM.IView.Topmost { get => Topmost; set => Topmost = value; }
        void ES.Tools.Core.MVVM.IView.Show() => Show();
        void ES.Tools.Core.MVVM.IView.Hide() => Hide();
        void ES.Tools.Core.MVVM.IView.Close() => Close();

        #endregion

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // This works only when the window was opened with ShowDialog, because WPF rejects
            // DialogResult on a modeless window.
            DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            // A null selection is the result, and the drop-down is closed so the cleared state is
            // visible at once.
            if (e.Key == Key.Delete)
            {
                (sender as ComboBox).SelectedItem = null;
                (sender as ComboBox).IsDropDownOpen = false;
            }
        }
    }
}
