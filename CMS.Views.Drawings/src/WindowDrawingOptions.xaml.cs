/*
 * Edits options in a dialog whose OK closes with true only when the DataContext, as an
 * IValidatingViewModel, validates. Its menu items insert their Tag text into textBoxDrawingNumber
 * at the caret, replacing any selected text.
 */
using CMS.ViewModels;
using ES.Tools.Core.MVVM;
using System.Windows;
using System.Windows.Controls;

namespace CMS.Views.Drawings
{
    public partial class WindowDrawingOptions : Window, IView
    {
        public WindowDrawingOptions()
        {
            InitializeComponent();
            Title = ResX.CMS.Options;
        }

        public IViewModel ViewModel
        {
            get { return DataContext as IViewModel; }
            set { DataContext = value; }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            if ((DataContext as IValidatingViewModel).Validate())
            {
                DialogResult = true;
            }
        }
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Example: with Text "AB-12", start 3, selection length 2 and Tag "X", Remove gives
            // "AB-", Insert gives "AB-X", and the caret moves to 4, just after the inserted text.
            int start = textBoxDrawingNumber.SelectionStart;
            if (textBoxDrawingNumber.SelectionLength != 0)
            {
                textBoxDrawingNumber.Text = textBoxDrawingNumber.Text.Remove(start, textBoxDrawingNumber.SelectionLength);
            }

            string text = (sender as MenuItem).Tag.ToString();
            textBoxDrawingNumber.Text = textBoxDrawingNumber.Text.Insert(start, text);
            textBoxDrawingNumber.SelectionStart = start + text.Length;
        }
    }
}
