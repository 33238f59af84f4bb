using CMS.ViewModels.Drawings;
using ES.Tools.Core.MVVM;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace CMS.Views.Drawings
{
    /// <summary>
    /// Interaction logic for WindowPassword.xaml
    /// </summary>
    public partial class WindowPassword : Window, IView
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowPassword"/> class.
        /// </summary>
        public WindowPassword()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the password for validation.
        /// </summary>
        public string Password
        {
            // Read straight from the box, so it can differ from the model only while the model is
            // not a PasswordViewModel.
            get { return passwordBox.Password; }
        }

        public IViewModel ViewModel
        {
            // Returns null when DataContext does not implement IViewModel.
            get { return DataContext as IViewModel; }
            set
            {
                // DataContext must be set before the box is filled, since the PasswordChanged
                // handler reads the model from DataContext.
                DataContext = value;

                // The PasswordBox is filled by hand because its Password is not bindable. Setting
                // it raises PasswordChanged, which writes the same value back to the model. A
                // value that is not a PasswordViewModel throws here.
                passwordBox.Password = (DataContext as PasswordViewModel).Password;
            }
        }

        #endregion Properties

        #region Event Methodes

        /// <summary>
        /// Handles the OnPasswordChanged event of the passwordBox control.
        /// Transmit the password into the viewmodel.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void passwordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (DataContext as PasswordViewModel).Password = passwordBox.Password;
        }

        /// <summary>
        /// Handles the OnClick event of the buttonOK control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window and makes ShowDialog return true. It throws
            // if the window was not shown with ShowDialog.
            DialogResult = true;
        }

        /// <summary>
        /// Handles the OnClick event of the buttonCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion Event Methodes
    }
}
