namespace CMS.Views.General
{
    using System.Windows;

    using CMS.ViewModels;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// Asks for a text that may not be empty; the caller reads GetTextViewModel.Text when
    /// ShowDialog returns true.
    /// </summary>
    public partial class WindowGetText : Window, IView
    {
        public WindowGetText()
        {
            InitializeComponent();
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set => DataContext = value;
        }

        /// <summary>
        /// The dialog stays open while the view model finds the text empty.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            if ((ViewModel as IValidatingViewModel).Validate())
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
