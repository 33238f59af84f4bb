/*
 * Dialog window for a single certificate that takes its title from the resource strings and keeps
 * its view model as the DataContext. OK and Cancel set DialogResult, which closes a window opened
 * with ShowDialog and returns that value to the caller.
 */
using CMS.ViewModels.Addresses;
using ES.Tools.Core.MVVM;
using System.Windows;
using System.Windows.Controls;

namespace CMS.Views.Addresses
{
    /// <summary>
    /// Interaction logic for WindowCompanyCertificate.xaml
    /// </summary>
    public partial class WindowCompanyCertificate : Window, IView
    {
        public WindowCompanyCertificate()
        {
            InitializeComponent();

            Title = ResX.CMS.Certificate;
        }

        #region IView

        public IViewModel ViewModel
        {
            // Returns null when the DataContext does not implement IViewModel.
            get { return DataContext as IViewModel; }
            set { DataContext = value; }
        }

        #endregion

        #region Window

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        #endregion
    }
}
