/*
 * Lists drawings in dataGrid and ties the panel to an IModuleViewModelBase held in DataContext. On
 * first load it marks the view model's UI as initialized. On each DataContext change it moves its
 * ExportFile subscription to the new view model, so export requests write the grid to the given
 * name. On unload it asks the view model to save its columns.
 */
using CMS.Tools.General;
using CMS.ViewModels;
using CMS.Views.Controls;
using CMS.Views.Helpers;
using System.Windows;

namespace CMS.Views.Drawings
{
    public partial class WindowDrawings : DocumentPanel
    {
        public WindowDrawings()
        {
            InitializeComponent();
            Loaded += Window_Loaded;
            Unloaded += Window_Unloaded;
            DataContextChanged += Window_DataContextChanged;
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so IsUIInitialized is set only on the first Loaded, even
            // if the panel is loaded again.
            Loaded -= Window_Loaded;
            IModuleViewModelBase viewModel = DataContext as IModuleViewModelBase;
            if (viewModel != null)
            {
                viewModel.IsUIInitialized = true;
            }
        }
        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing the old view model stops it from exporting through this grid and from
            // keeping a reference to the panel through its event.
            IModuleViewModelBase oldViewModel = e.OldValue as IModuleViewModelBase;
            if (oldViewModel != null)
            {
                oldViewModel.ExportFile -= VM_ExportFile;
            }
            IModuleViewModelBase newViewModel = e.NewValue as IModuleViewModelBase;
            if (newViewModel != null)
            {
                newViewModel.ExportFile += VM_ExportFile;
            }
        }
        private void VM_ExportFile(object sender, ItemEventArgs<string> e)
        {
            dataGrid.Export(e.Item);
        }
        /// <summary>
        /// Unloaded stays attached, so columns are saved on every unload; the null-conditional
        /// skips this when there is no view model.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            (DataContext as IModuleViewModelBase)?.SaveColumns();
        }
    }
}
