namespace CMS.Views.General
{
    using System.Windows;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// Asks for a date; the caller reads GetDateViewModel.Date when ShowDialog returns true.
    /// </summary>
    public partial class WindowGetDate : Window, IView
    {
        public WindowGetDate()
        {
            InitializeComponent();
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set => DataContext = value;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
