/*
 * Shows a password-change dialog that copies both password boxes into a ChangePasswordViewModel by
 * hand. It closes with a true result only after binding validation and view model validation both
 * pass, and Cancel closes it with false.
 */
namespace CMS.Views.General
{
    using System.Windows;
    using System.Windows.Controls;

    using CMS.ViewModels;
    using CMS.ViewModels.General;
    using CMS.WPF;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// Логика взаимодействия для WindowChangePassword.xaml
    /// </summary>
    public partial class WindowChangePassword : Window, IView
    {
        public WindowChangePassword()
        {
            InitializeComponent();

            Title = ResX.CMS.ChangePassword;
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set
            {
                DataContext = value;
            }
        }

        /// <summary>
        /// PasswordBox.Password cannot be bound, so each change is pushed here by hand; the data
        /// context must be a ChangePasswordViewModel.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (DataContext as ChangePasswordViewModel).CurrentPassword = (sender as PasswordBox).Password;
        }

        private void PasswordBoxRepeated_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (DataContext as ChangePasswordViewModel).RepeatedPassword = (sender as PasswordBox).Password;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // CommitEdit runs first, so Validate is skipped when the binding rules fail, and on
            // any failure the dialog stays open.
            if (BindingGroup.CommitEdit() && (ViewModel as IValidatingViewModel).Validate())
            {
                DialogResult = true;
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
