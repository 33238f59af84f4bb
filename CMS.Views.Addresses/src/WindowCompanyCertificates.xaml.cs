/*
 * Dialog window for a list of certificates with a localized title and its view model held as the
 * DataContext. It has only an OK handler, which sets DialogResult to true.
 */
using CMS.ViewModels.Addresses;
using ES.Tools.Core.MVVM;
using System.Windows;
using System.Windows.Controls;

namespace CMS.Views.Addresses
{
    /// <summary>
    /// Interaction logic for WindowCompanyCertificates.xaml
    /// </summary>
    public partial class WindowCompanyCertificates : Window, IView
    {
        public WindowCompanyCertificates()
        {
            InitializeComponent();

            Title = ResX.CMS.Certificates;
        }

        #region IView

        public IViewModel ViewModel
        {
            get { return DataContext as IViewModel; }
            set { DataContext = value; }
        }

        #endregion

        #region Window

        /// <summary>
        /// Closing the window any other way leaves ShowDialog returning false.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        #endregion
    }
}
