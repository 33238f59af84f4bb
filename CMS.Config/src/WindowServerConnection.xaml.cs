/*
 * Modal dialog for editing connection data, including the database, FTP and SMTP passwords, on a
 * shared ConfigViewModel. PasswordBox.Password cannot be data-bound, so each password is copied
 * into its box when the dialog is built. It is copied again whenever the view model reports a
 * change, and box edits flow back through the PasswordChanged handlers. OK and Cancel only set
 * DialogResult, which closes the window when it was opened with ShowDialog.
 */
using System.Windows;
using System.ComponentModel;
using CMS.Config.ViewModels;
using ES.Tools.Core.MVVM;
using CMS.ResX;

namespace CMS.Config
{
    /// <summary>
    /// Interaction logic for WindowServerConnection.xaml
    /// </summary>
    public partial class WindowServerConnection : Window
    {
        public WindowServerConnection(ConfigViewModel viewModel)
        {
            InitializeComponent();

            Title = CMS.ResX.Config.ConnectionData;
            DataContext = viewModel;
            viewModel.PropertyChanged += viewModel_PropertyChanged;
            passwordBox.Password = (DataContext as ConfigViewModel).Password;
            ftpPasswordBox.Password = (DataContext as ConfigViewModel).FTPPassword;
            smtpPasswordBox.Password = (DataContext as ConfigViewModel).SMTPPassword;
        }

        /// <summary>
        /// The notification names differ from the properties read: CurrentPassword refreshes from
        /// Password, CurrentFTPPassword from FTPPassword and CurrentSMTPPassword from SMTPPassword.
        /// Any other name is ignored.
        /// </summary>
        private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPassword")
                passwordBox.Password = (DataContext as ConfigViewModel).Password;
            else
                if (e.PropertyName == "CurrentFTPPassword")
                    ftpPasswordBox.Password = (DataContext as ConfigViewModel).FTPPassword;
                else
                    if (e.PropertyName == "CurrentSMTPPassword")
                    smtpPasswordBox.Password = (DataContext as ConfigViewModel).SMTPPassword;
        }

        /// <summary>
        /// Setting a box from the view model also raises this event, which writes the same value
        /// straight back.
        /// </summary>
        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (DataContext as ConfigViewModel).Password = passwordBox.Password;
        }
        private void ftpPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (DataContext as ConfigViewModel).FTPPassword = ftpPasswordBox.Password;
        }

        private void smtpPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (DataContext as ConfigViewModel).SMTPPassword = smtpPasswordBox.Password;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
