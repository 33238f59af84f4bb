/*
 * Submission result dialog with a view model assigned as DataContext and OK/Cancel buttons that
 * set DialogResult to end the modal session. Its text boxes use the same decimal-separator key
 * handling as the opportunity dialog: when the separator key is pressed and the text already holds
 * a separator, the caret moves past it instead of typing another one.
 */
#region Using Directives
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ES.Tools.Core.MVVM;
#endregion

namespace CMS.Views.Acquisition
{
    /// <summary>
    /// Submission result dialog.
    /// </summary>
    public partial class WindowSubmissionResult : Window, IView
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public WindowSubmissionResult()
        {
            InitializeComponent();

            Title = ResX.CMS.SubmissionResult;
        }

        /// <summary>
        /// Set view model for data binding.
        /// </summary>
        public IViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The point or comma should not be removed if used as decimal separator
            if (sender is TextBox)
            {
                // The separator comes from the UI culture, so only cultures using ',' or '.' are
                // handled; with any other separator every key passes through.
                string decimalSeparator = Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
                if ((decimalSeparator == "," && e.Key == Key.OemComma) || (decimalSeparator == "." && e.Key == Key.OemPeriod))
                {
                    TextBox textBox = sender as TextBox;
                    int index = textBox.Text.IndexOf(decimalSeparator);
                    // With '.' as separator, "3.14" gives index 1 < 4 - 2, so the caret moves to
                    // 2. In "3.1" the test 1 < 1 fails and the period is typed.
                    if (index > -1 && index < textBox.Text.Length - 2)
                    {
                        textBox.CaretIndex = index + 1;
                        e.Handled = true;
                    }
                }
            }
        }
    }
}
