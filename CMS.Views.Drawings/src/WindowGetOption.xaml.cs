/*
 * Asks for an option in a modal dialog that focuses TextBoxName when it first loads. OK closes
 * with true only when the IValidatingViewModel in DataContext validates, and Cancel closes with
 * false.
 */
using CMS.ViewModels;
using ES.Tools.Core.MVVM;
using System.Windows;

namespace CMS.Views.Drawings
{
    public partial class WindowGetOption : Window, IView
    {
        public WindowGetOption()
        {
            InitializeComponent();
            Title = ResX.CMS.Options;
            Loaded += WindowGetOption_Loaded;
        }

        private void WindowGetOption_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so focus moves to TextBoxName only on the first load.
            Loaded -= WindowGetOption_Loaded;
            TextBoxName.Focus();
        }

        public IViewModel ViewModel
        {
            get { return DataContext as IViewModel; }
            set { DataContext = value; }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // When validation fails the dialog stays open, with DialogResult unset.
            if ((DataContext as IValidatingViewModel).Validate())
            {
                DialogResult = true;
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
