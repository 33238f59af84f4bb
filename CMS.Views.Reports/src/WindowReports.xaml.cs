/*
 * Window whose view model can only be set, never read back; Delete clears a combo box, and the
 * close button ends the dialog with DialogResult true.
 */
using ES.Tools.Core.MVVM;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CMS.Views.Reports
{
    public partial class WindowReports : Window, IView
    {
        public WindowReports()
        {
            InitializeComponent();
        }

        public IViewModel ViewModel
        {
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Pressing Delete resets the combo box to no selection and closes its dropdown; other keys
        /// are left unhandled.
        /// </summary>
        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                (sender as ComboBox).SelectedItem = null;
                (sender as ComboBox).IsDropDownOpen = false;
            }
        }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        { DialogResult = true; }
    }
}
