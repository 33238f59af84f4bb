/*
 * Modal serial-letter wizard, exposed through IView, with ViewModel stored as the DataContext. OK
 * and Cancel end the dialog with true or false, and no validation happens in this class.
 */
using System.Windows;

namespace CMS.Views.Deficiencies
{
    public partial class WindowSerialLetterWizard : Window, ES.Tools.Core.MVVM.IView
    {
        public WindowSerialLetterWizard()
        {
            InitializeComponent();

            Title = ResX.CMS.SerialLetterWizard;
        }

        #region IView

        /// <summary>
        /// Null unless the DataContext implements IViewModel.
        /// </summary>
        public ES.Tools.Core.MVVM.IViewModel ViewModel { get => DataContext as ES.Tools.Core.MVVM.IViewModel; set => DataContext = value; }

        bool? ES.Tools.Core.MVVM.IView.ShowDialog() => ShowDialog();
        Window ES.Tools.Core.MVVM.IView.Owner { get => Owner; set => Owner = value; }
        bool ES.Tools.Core.MVVM.IView.Topmost { get => Topmost; set => Topmost = value; }
        void ES.Tools.Core.MVVM.IView.Show() => Show();
        void ES.Tools.Core.MVVM.IView.Hide() => Hide();
        void ES.Tools.Core.MVVM.IView.Close() => Close();

        #endregion

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // Closes the wizard, and ShowDialog returns true.
            DialogResult = true;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the wizard, and ShowDialog returns false.
            DialogResult = false;
        }
    }
}
