namespace CMS.Views.General
{
    using System.Windows;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// Shows the details of the licence, one paragraph a line.
    /// </summary>
    public partial class WindowShowLicense : Window, IView
    {
        public WindowShowLicense()
        {
            InitializeComponent();
            Title = ResX.CMS.License;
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
    }
}
