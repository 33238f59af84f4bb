/*
 * Dialog window for employee data that takes its title from the resource strings and keeps its
 * view model as the DataContext. OK and Cancel set DialogResult, which closes the window when it
 * is shown with ShowDialog and tells the caller whether to accept the edits.
 */
using CMS.ViewModels.Addresses;
using ES.Tools.Core.MVVM;
using System.Windows;
using System.Windows.Controls;

namespace CMS.Views.Addresses
{
    /// <summary>
    /// Interaction logic for WindowEditEmployeeData.xaml
    /// </summary>
    public partial class WindowEditEmployeeData : Window, IView
    {
        public WindowEditEmployeeData()
        {
            InitializeComponent();

            Title = ResX.CMS.EmployeeData;
        }

        #region IView

        public IViewModel ViewModel
        {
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
