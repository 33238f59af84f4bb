/*
 * Shows a filter-editing dialog bound to a caller-supplied view model. OK closes it with a true
 * result and Cancel with false, so the caller can tell which button was pressed from the value
 * ShowDialog returns.
 */
namespace CMS.Views.General
{
    using System.Windows;

    using CMS.ViewModels.General;
    using CMS.WPF;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// Логика взаимодействия для WindowEditFilters.xaml
    /// </summary>
    public partial class WindowEditFilters : Window, IView
    {
        public WindowEditFilters()
        {
            InitializeComponent();
            Title = ResX.CMS.EditFilters;
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set
            {
                DataContext = value;
            }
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
