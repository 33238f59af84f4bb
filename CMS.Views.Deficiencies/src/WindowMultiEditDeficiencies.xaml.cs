/*
 * Modal dialog for editing several deficiencies at once, exposed through IView. ViewModel is the
 * DataContext, and the explicit members forward to the window. OK and Cancel set DialogResult to
 * true or false without any checks, so the caller decides what to apply from the result.
 */
using System.Windows;
using System.Windows.Controls;

namespace CMS.Views.Deficiencies
{
    public partial class WindowMultiEditDeficiencies : Window, ES.Tools.Core.MVVM.IView
    {
        public WindowMultiEditDeficiencies()
        {
            InitializeComponent();

            Title = ResX.CMS.EditMultipleItems;
        }

        #region IView

        /// <summary>
        /// Returns null for a DataContext that is not an IViewModel.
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
            // Closes the dialog, and ShowDialog returns false.
            DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
