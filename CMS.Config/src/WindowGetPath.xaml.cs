/*
 * Modal dialog that asks for a directory path, prefilled and selected on load. Path reads the text
 * box directly, so it returns whatever is typed at the moment it is read, and OK closes only when
 * the text is not empty or whitespace.
 */
using System.Windows;

namespace CMS.Config
{
    /// <summary>
    /// Interaktionslogik für WindowGetPath.xaml
    /// </summary>
    public partial class WindowGetPath : Window
    {
        public WindowGetPath(string path)
        {
            this.InitializeComponent();
            this.Title = ResX.Config.Directory;
            textBoxText.Text = path;
        }

        public string Path { get { return this.textBoxText.Text; } }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // Rejection uses the localized message and caption and leaves the dialog open for
            // correction.
            if (string.IsNullOrWhiteSpace(Path))
            {
                MessageBox.Show(ResX.Config.PleaseEnterData, ResX.Config.Stop, MessageBoxButton.OK, MessageBoxImage.Hand);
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
