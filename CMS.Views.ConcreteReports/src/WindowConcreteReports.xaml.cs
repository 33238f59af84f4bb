/*
 * Code-behind for a document panel holding a data grid of concrete reports. On each DataContext
 * change it moves its ExportFile subscription from the old module view model to the new one. An
 * export request from the view model then writes the grid to the file path it carries. On unload
 * the panel asks the current view model to save its column settings.
 */
using System.Windows.Input;
using CMS.Tools.General;
using CMS.ViewModels;

namespace CMS.Views.ConcreteReports
{
    /// <summary>
    /// Interaction logic for WindowConcreteReports.xaml
    /// </summary>
    public partial class WindowConcreteReports : Controls.DocumentPanel
    {
        public WindowConcreteReports ()
        {
            InitializeComponent ();
            Unloaded += new System.Windows.RoutedEventHandler (Window_Unloaded);
            DataContextChanged += Window_DataContextChanged;
        }

        /// <summary>
        /// Unsubscribing from the old view model first stops a replaced view model from still
        /// triggering exports of this grid.
        /// </summary>
        void Window_DataContextChanged (object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is IModuleViewModelBase vm) vm.ExportFile -= VM_ExportFile;
            if (e.NewValue is IModuleViewModelBase newVm) newVm.ExportFile += VM_ExportFile;
        }

        private void VM_ExportFile (object sender, ItemEventArgs<string> e)
        {
            Helpers.DataGridExtensions.Export (dataGrid, e.Item);
        }

        private void Window_Unloaded (object sender, System.Windows.RoutedEventArgs e)
        {
            (DataContext as ViewModels.IModuleViewModelBase)?.SaveColumns ();
        }

        private void ComboBox_KeyDown (object sender, System.Windows.Input.KeyEventArgs e)
        {
            //Delete ComboBox item
            if (e.Key == Key.Delete)
            {
                (sender as System.Windows.Controls.ComboBox).SelectedItem = null;
                (sender as System.Windows.Controls.ComboBox).IsDropDownOpen = false;
            }
        }
    }
}
