/*
 * Code-behind for the photo selection window: through IView a view model becomes its DataContext
 * and the caller can show, own, hide or close it, and OK ends the modal dialog with a true result.
 */
using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Photos
{
    public partial class WindowSelectPhotos : Window, IView
    {
        public WindowSelectPhotos()
        {
            InitializeComponent();
            Title = ResX.CMS.SelectPhotos;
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
