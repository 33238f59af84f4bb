/*
 * Dialog for choosing the visible columns, bound to its view model through DataContext. The title
 * comes from localized resources, and the OK and Cancel buttons close the dialog.
 */
using System.Windows;
using CMS.Tools;
using System.Windows.Controls;
using ES.Tools.Core.MVVM;

namespace CMS.Views.General
{
    /// <summary>
    /// WindowEditColumns.xaml 的交互逻辑
    /// </summary>
    public partial class WindowEditColumns : Window, IView
    {
        public WindowEditColumns()
        {
            InitializeComponent();
            this.Title = ResX.CMS.EditVisibleColumns;
        }

        public IViewModel ViewModel
        {
            get { return DataContext as IViewModel; }
            set { DataContext = value; }
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, and ShowDialog then
            // returns this value.
            DialogResult = true;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
