/*
 * Modal dialog for editing an ApplicationSetting: the object passed in becomes the DataContext for
 * the window's bindings, and OK or Cancel only set DialogResult, which closes a window opened with
 * ShowDialog.
 */
using System.Windows;

using CMS.Model;

namespace CMS.Config
{
    /// <summary>
    /// Interaction logic for WindowCompanyData.xaml
    /// </summary>
    public partial class WindowCompanyData : Window
    {
        public WindowCompanyData(ApplicationSetting data)
        {
            this.InitializeComponent();
            this.Title = ResX.Config.EditCompanyData;
            this.DataContext = data;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
