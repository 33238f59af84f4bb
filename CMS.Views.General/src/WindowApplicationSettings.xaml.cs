/*
 * Shows a settings dialog bound to whatever view model the caller assigns as its data context, and
 * closes it with a true result when OK is pressed.
 */
namespace CMS.Views.General
{
    using System.Windows;

    using CMS.ViewModels.General;
    using CMS.WPF;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// Логика взаимодействия для WindowApplicationSettings.xaml
    /// </summary>
    public partial class WindowApplicationSettings : Window, IView
    {
        public WindowApplicationSettings()
        {
            InitializeComponent();

            Title = ResX.CMS.Settings;
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set => DataContext = value;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window that was opened with ShowDialog.
            DialogResult = true;
        }
    }
}
