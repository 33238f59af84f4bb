/*
 * Code-behind for the preview window: the IView members map the view model onto DataContext and
 * forward Show, Hide, Close, Owner and Topmost to the window, and OK closes it with a true result.
 */
using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Photos
{
    public partial class WindowPhotoPreview : Window, IView
    {
        public WindowPhotoPreview()
        {
            InitializeComponent();
            Title = ResX.CMS.Preview;
        }

        #region IView

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set => DataContext = value;
        }
        bool? IView.ShowDialog() => ShowDialog();

        Window IView.Owner
        {
            get => Owner;
            set => Owner = value;
        }

        void IView.Show() => Show();
        void IView.Hide() => Hide();
        void IView.Close() => Close();
        bool IView.Topmost
        {
            get => Topmost;
            set => Topmost = value;
        }

        #endregion

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // Closes a window opened with ShowDialog, and that call then returns true.
            DialogResult = true;
        }
    }
}
