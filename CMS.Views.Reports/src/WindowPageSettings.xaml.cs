/*
 * Modal dialog that keeps its view model in DataContext; OK and Cancel close it by setting
 * DialogResult, and ShowDialog returns that value to the caller.
 */
using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Reports
{
    public partial class WindowPageSettings : Window, IView
    {
        public WindowPageSettings()
        {
            InitializeComponent();
        }

        public IViewModel ViewModel
        {
            // Returns null when DataContext holds something other than an IViewModel.
            get { return this.DataContext as IViewModel; }
            set { this.DataContext = value; }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        { DialogResult = false; }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        { DialogResult = true; }
    }
}
