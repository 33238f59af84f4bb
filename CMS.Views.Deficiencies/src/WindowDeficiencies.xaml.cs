/*
 * Code-behind for the window that hosts the grid of deficiencies and ties it to a module view
 * model. On the first Loaded it marks the view model's UI as initialized. While a view model is
 * the DataContext, its ExportFile requests are passed to the grid's Export. On every Unloaded it
 * asks the view model to save its columns.
 */
using System.Windows;
using CMS.Views.Helpers;
using CMS.ViewModels;
using CMS.WPF.Controls;

namespace CMS.Views.Deficiencies
{
    public partial class WindowDeficiencies
    {
        public WindowDeficiencies()
        {
            InitializeComponent();

            Loaded += Window_Loaded;
            Unloaded += Window_Unloaded;

            DataContextChanged += Window_DataContextChanged;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so IsUIInitialized is set only on the first load even if
            // the window is loaded again.
            Loaded -= Window_Loaded;

            if (DataContext is IModuleViewModelBase viewModel)
            {
                viewModel.IsUIInitialized = true;
            }
        }

        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Detaching from the replaced view model stops it from still driving exports into this
            // grid after the DataContext changes.
            if (e.OldValue is IModuleViewModelBase oldVM)
            {
                oldVM.ExportFile -= VM_ExportFile;
            }

            if (e.NewValue is IModuleViewModelBase newVM)
            {
                newVM.ExportFile += VM_ExportFile;
            }
        }

        private void VM_ExportFile(object sender, Tools.General.ItemEventArgs<string> e)
        {
            // The event's string item is passed to Export unchanged.
            dataGrid.Export(e.Item);
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unlike Loaded, this handler stays attached, so columns are saved on each unload.
            if (DataContext is IModuleViewModelBase viewModel)
            {
                viewModel.SaveColumns();
            }
        }
    }
}
