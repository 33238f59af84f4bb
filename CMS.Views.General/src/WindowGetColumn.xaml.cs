/*
 * Shows a dialog bound to a caller-supplied view model and closes it with a true result on OK; its
 * title is the Email resource string.
 */
namespace CMS.Views.General
{
    using System.Windows;

    using CMS.ViewModels.General;
    using CMS.WPF;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// Логика взаимодействия для WindowGetColumn.xaml
    /// </summary>
    public partial class WindowGetColumn : Window, IView
    {
        public WindowGetColumn()
        {
            InitializeComponent();
            Title = ResX.CMS.Email;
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
            // Setting DialogResult closes the window when it was opened with ShowDialog.
            DialogResult = true;
        }
    }
}
