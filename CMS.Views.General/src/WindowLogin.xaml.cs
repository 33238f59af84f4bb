namespace CMS.Views.General
{
    using System.Windows;

    using CMS.ViewModels.General;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// The client's login: user, password, connection and language of the LoginViewModel; the
    /// caller checks the password when ShowDialog returns true.
    /// </summary>
    public partial class WindowLogin : Window, IView
    {
        public WindowLogin()
        {
            InitializeComponent();
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set => DataContext = value;
        }

        /// <summary>
        /// PasswordBox.Password cannot be bound, so each change is pushed into the view model by
        /// hand.
        /// </summary>
        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (DataContext as IPasswordViewModel).CurrentPassword = passwordBox.Password;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // With the last user filled in, the password is what is left to type.
            if (string.IsNullOrWhiteSpace(textBoxUserName.Text))
            {
                textBoxUserName.Focus();
            }
            else
            {
                passwordBox.Focus();
            }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
