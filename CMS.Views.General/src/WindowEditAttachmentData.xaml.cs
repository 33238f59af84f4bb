/*
 * Shows a dialog for editing attachment data, using the caller's view model as its data context,
 * and closes it with a true result on OK. It uses the same title resource as the attachments
 * window.
 */
namespace CMS.Views.General
{
    using System.Windows;

    using CMS.ViewModels.General;
    using CMS.WPF;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// Логика взаимодействия для WindowEditAttachmentData.xaml
    /// </summary>
    public partial class WindowEditAttachmentData : Window, IView
    {
        public WindowEditAttachmentData()
        {
            InitializeComponent();
            Title = ResX.CMS.Attachments;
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
    }
}
