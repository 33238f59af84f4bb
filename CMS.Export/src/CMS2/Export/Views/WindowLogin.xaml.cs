/*
 * A WPF login dialog collects a user name, a password and a save-data choice. The caller reads
 * these through the three properties after DialogResult is set by OK or Cancel. On load, focus
 * goes to the user-name box if it is blank, otherwise to the password box. Pressing the left mouse
 * button anywhere on the window drags it.
 */
using System.Windows;
using System.Windows.Input;

namespace CMS2.Export.Views {
    /// <summary>
    /// Interaction logic for WindowLogin.xaml
    /// </summary>
    internal partial class WindowLogin : Window {
        public WindowLogin() {
            InitializeComponent();
        }
        public string UserName {
            get {
                return textBoxUserName.Text;
            }
        }
        public string Passwort {
            get {
                return passwordBox.Password;
            }
        }
        public bool SaveData {
            get {
                // IsChecked is a nullable bool, so comparing with true treats the indeterminate
                // null state as unchecked.
                return checkBoxSaveData.IsChecked == true;
            }
        }
        private void buttonOK_Click(object sender, RoutedEventArgs e) {
            DialogResult = true;
        }
        private void buttonCancel_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            if(string.IsNullOrWhiteSpace(textBoxUserName.Text)) {
                textBoxUserName.Focus();
            }
            else {
                passwordBox.Focus();
            }
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e) {
            // DragMove requires the left button to be down and throws otherwise, so other buttons
            // are ignored here.
            if (e.LeftButton == MouseButtonState.Pressed) {
                DragMove();
            }
        }
    }
}
