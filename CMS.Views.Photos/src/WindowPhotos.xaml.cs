/*
 * Code-behind for the photos document panel that ties the panel's lifetime to its module view
 * model: it flags the view model once the UI has loaded, sends the view model's export requests to
 * the data grid, and saves columns on unload.
 */
using System.Windows;
using System.Windows.Controls;
using CMS.ViewModels;
using CMS.Views.Controls;

namespace CMS.Views.Photos
{
    public partial class WindowPhotos : DocumentPanel
    {
        public WindowPhotos()
        {
            InitializeComponent();
            Loaded += Window_Loaded;
            Unloaded += Window_Unloaded;
            DataContextChanged += new DependencyPropertyChangedEventHandler(Window_DataContextChanged);
        }

        private void Window_Loaded(object? sender, RoutedEventArgs e)
        {
            // Detaching first means this runs on the first load only, so a reloaded panel does not
            // set IsUIInitialized again.
            Loaded -= Window_Loaded;
            if (DataContext is IModuleViewModelBase vm)
                vm.IsUIInitialized = true;
        }

        private void Window_DataContextChanged(object? sender, DependencyPropertyChangedEventArgs e)
        {
            // Moving the handler from the old view model to the new one means only the current
            // view model's export requests reach this grid.
            if (e.OldValue is IModuleViewModelBase old)
                old.ExportFile -= VM_ExportFile;
            if (e.NewValue is IModuleViewModelBase vm)
                vm.ExportFile += VM_ExportFile;
        }

        private void VM_ExportFile(object sender, Tools.General.ItemEventArgs<string> e)
        {
            Helpers.DataGridExtensions.Export(this.dataGrid, e.Item);
        }

        /// <summary>
        /// This handler stays attached, so columns are saved on every unload.
        /// </summary>
        private void Window_Unloaded(object? sender, RoutedEventArgs e)
        {
            (DataContext as IModuleViewModelBase)?.SaveColumns();
        }
    }
}
