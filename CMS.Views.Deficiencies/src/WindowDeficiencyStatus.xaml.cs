/*
 * Modal dialog for changing a deficiency's status, exposed through IView with its view model held
 * in the DataContext. OK closes the dialog with true only when the view model's Validate returns
 * true; otherwise the window stays open for correction. Cancel always closes it with false.
 */
using System.Windows;
using CMS.ViewModels;

namespace CMS.Views.Deficiencies
{
    public partial class WindowDeficiencyStatus : Window, ES.Tools.Core.MVVM.IView
    {
        public WindowDeficiencyStatus()
        {
            InitializeComponent();

            Title = ResX.CMS.ChangeStatus;
        }

        #region IView

        /// <summary>
        /// Null when the DataContext is not an IViewModel.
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
            // The DataContext must implement IValidatingViewModel for validation to run.
            if ((DataContext as IValidatingViewModel).Validate())
            {
                // Reached only after validation passes, so a true result means the new status was
                // accepted.
                DialogResult = true;
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
