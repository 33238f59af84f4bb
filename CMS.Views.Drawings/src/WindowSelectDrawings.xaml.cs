/*
 * Code-behind for a modal dialog for choosing drawings. It sets a localized title, exposes the
 * DataContext as the view model, and has OK and Cancel set DialogResult so the caller of
 * ShowDialog learns which button was used.
 */
using CMS.ResX;
using ES.Tools.Core.MVVM;
using System.Windows;
using System.Windows.Controls;

namespace CMS.Views.Drawings
{
    public partial class WindowSelectDrawings : Window, IView
    {
        public WindowSelectDrawings()
        {
            InitializeComponent();
            Title = ResX.CMS.SelectDrawings;
        }

        public IViewModel ViewModel
        {
            get
            {
                // Yields null when the DataContext is unset or is not an IViewModel.
                return this.DataContext as IViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window, and this works only when the window was
            // opened with ShowDialog.
            DialogResult = true;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
