/*
 * Shows an attachments dialog bound to a caller-supplied view model, which is stored only as the
 * data context and read back with a type check.
 */
namespace CMS.Views.General
{
    using System.Windows;

    using CMS.ViewModels.General;
    using CMS.WPF;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// Логика взаимодействия для WindowAttachments.xaml
    /// </summary>
    public partial class WindowAttachments : Window, IView
    {
        public WindowAttachments()
        {
            InitializeComponent();
            Title = ResX.CMS.Attachments;
        }

        /// <summary>
        /// The getter returns null when the data context is not an IViewModel.
        /// </summary>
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
    }
}
