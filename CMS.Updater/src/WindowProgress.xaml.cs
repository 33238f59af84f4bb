using System;
using System.Windows;

namespace CMS.Updater
{
    /// <summary>
    /// Shows the progress of the download and lets the user cancel it.
    /// </summary>
    public partial class WindowProgress : Window
    {
        public WindowProgress(int progress, string text, string cancelText)
        {
            InitializeComponent();
            textBlock.Text = text;
            buttonCancel.Content = cancelText;
            SetProgress(progress);
        }

        /// <summary>
        /// Raised when the user cancels the download.
        /// </summary>
        public event EventHandler Cancelled;

        /// <summary>
        /// Shows the progress in percent.
        /// </summary>
        public void SetProgress(int progress)
        {
            progressBar.Value = progress;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            buttonCancel.IsEnabled = false;
            Cancelled?.Invoke(this, EventArgs.Empty);
        }
    }
}
