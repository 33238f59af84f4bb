using CMS.Tools.General;
using CMS.ViewModels;
using CMS.Views.Controls;
using CMS.Views.Helpers;
using System.Windows;

namespace CMS.Views.Todo
{
    /// <summary>
    /// Interaction logic for WindowTodo.xaml
    /// </summary>
    public partial class WindowTodo : DocumentPanel
    {
        public WindowTodo()
        {
            InitializeComponent();
            this.Unloaded += new RoutedEventHandler(Window_Unloaded);
            this.DataContextChanged += Window_DataContextChanged; 
        }

        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing the replaced view model stops it exporting through this grid and drops
            // its reference to the panel.
            if (e.OldValue is IModuleViewModelBase oldModuleVM)
            {
                oldModuleVM.ExportFile -= VM_ExportFile;
            }

            if (e.NewValue is IModuleViewModelBase newModuleVM)
            {
                newModuleVM.ExportFile += VM_ExportFile;
            }
        }

        private void VM_ExportFile(object sender, ItemEventArgs<string> e)
        {
            // The string from the event is handed straight to the grid's export.
            dataGrid.Export(e.Item);
        }

        /// <summary>
        /// Columns are saved only if the DataContext is still a module view model at unload.
        /// </summary>
        void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as IModuleViewModelBase)?.SaveColumns();
        }
    }
}
