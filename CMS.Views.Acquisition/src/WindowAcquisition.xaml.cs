/*
 * Hosts the acquisition document panel and links it to its view model. On first load it marks the
 * view model's UI as initialized. As the DataContext changes, it keeps the view model's ExportFile
 * event wired to this panel's data grid, passing the event's string straight to the grid's Export
 * method. On unload it asks the view model to save its columns.
 */
#region Using Directives
using CMS.Tools.General;
using CMS.Views.Helpers;
using CMS.ViewModels;
using System.Windows;
using CMS.Views.Controls;
using CMS.WPF.Controls;
#endregion

namespace CMS.Views.Acquisition
{
    /// <summary>
    /// Regular acquisition screen view.
    /// </summary>
    public partial class WindowAcquisition : DocumentPanel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public WindowAcquisition()
        {
            InitializeComponent();

            Loaded += Window_Loaded;
            Unloaded += Window_Unloaded;
            DataContextChanged += Window_DataContextChanged;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window is only loaded once in the multi document interface
            Loaded -= Window_Loaded;

            IModuleViewModelBase viewModel = DataContext as IModuleViewModelBase;
            if (viewModel != null)
            {
                viewModel.IsUIInitialized = true;
            }
        }

        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing from the previous view model stops it from driving exports on this
            // grid and from keeping the panel reachable through its event.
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

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            (DataContext as IModuleViewModelBase)?.SaveColumns();
        }
    }
}
