/*
 * Wizard window over a ConfigViewModel, received as the base ViewModel type and cast back to
 * subscribe to its status events. Only the latest status message is shown, in a single text block.
 * Unlike the connection dialog, passwords flow one way only, from whichever PasswordBox raised the
 * event into the view model.
 */
using System.Windows;
using CMS.WPF;
using ES.Tools.Core.MVVM;
using CMS.Config.ViewModels;

namespace CMS.Config
{
    /// <summary>
    /// Interaction logic for WindowServerConnectionWizard.xaml
    /// </summary>
    public partial class WindowServerConnectionWizard : Window
    {
        private delegate void UpdateStatusCallback(string status, bool bold, bool lineBreak);

        public WindowServerConnectionWizard(ViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;

            (viewModel as ConfigViewModel).StatusChanged += (sender, e) => textBlockStatus.Dispatcher.Invoke(new UpdateStatusCallback(this.SetStatus), System.Windows.Threading.DispatcherPriority.Background, new object[] { e.Status, e.Bold, e.LineBreak });
        }

        /// <summary>
        /// The bold and lineBreak arguments exist only to match the delegate and are ignored. Each
        /// status replaces the previous text.
        /// </summary>
        private void SetStatus(string status, bool bold, bool lineBreak)
        {
            textBlockStatus.Text = status;
            ApplicationHelper.DoEvents();
        }

        /// <summary>
        /// The sender is cast so the handler reads the box that raised the event, not a named
        /// field.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (DataContext as ConfigViewModel).Password = (sender as System.Windows.Controls.PasswordBox).Password;
        }

        private void FTPPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (DataContext as ConfigViewModel).FTPPassword = (sender as System.Windows.Controls.PasswordBox).Password;
        }

        private void SMTPPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (DataContext as ConfigViewModel).SMTPPassword = (sender as System.Windows.Controls.PasswordBox).Password;
        }
    }
}
