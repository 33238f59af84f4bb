/*
 * Modal dialog that asks for an e-mail address, prefilled with the given value and fully selected
 * on load so typing replaces it. EmailAddress reads the text box directly, and OK refuses to close
 * while the text is empty or whitespace only.
 */
using System.Windows;

namespace CMS.Config
{
    /// <summary>
    /// Interaktionslogik für WindowGetEmailAddress.xaml
    /// </summary>
    public partial class WindowGetEmailAddress : Window
    {
        public WindowGetEmailAddress(string email)
        {
            this.InitializeComponent();
            this.Title = ResX.Config.EmailAddress;
            this.textBoxText.Text = email;
        }

        public string EmailAddress { get { return this.textBoxText.Text; } }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace counts as blank, so "   " is rejected; the stop message keeps the dialog
            // open.
            if (string.IsNullOrWhiteSpace(EmailAddress))
            {
                MessageBox.Show("Die Eingabe darf nicht leer sein.", "Stop", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            this.DialogResult = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.textBoxText.SelectAll();
            this.textBoxText.Focus();
        }
    }
}
