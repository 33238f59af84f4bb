/*
 * Dialog window for a company's project assignments with a localized title and its view model held
 * as the DataContext. OK sets DialogResult to true. Any combo box wired to the key handler can be
 * cleared from the keyboard.
 */
using ES.Tools.Core.MVVM;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CMS.Views.Addresses
{
    /// <summary>
    /// Interaction logic for WindowCompanyProjects.xaml
    /// </summary>
    public partial class WindowCompanyProjects : Window, IView
    {
        public WindowCompanyProjects()
        {
            InitializeComponent();

            Title = ResX.CMS.ProjectAssignments;
        }

        #region IView

        public IViewModel ViewModel
        {
            get { return DataContext as IViewModel; }
            set { DataContext = value; }
        }

        #endregion

        #region Window

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        #endregion
        /// <summary>
        /// Pressing Delete sets the sending combo box's selection to null and closes its drop-down,
        /// so a chosen value can be removed without picking another item.
        /// </summary>
        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Delete)
            {
                (sender as ComboBox).SelectedItem = null;
                (sender as ComboBox).IsDropDownOpen = false;
            }


        }
    }
}
