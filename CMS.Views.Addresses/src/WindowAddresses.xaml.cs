/*
 * Code-behind for a document panel that lists address records in a data grid and relays work
 * between the grid and its view model. The constructor wires the load, unload and data-context
 * events. On first load it marks the view model's UI as initialized and queues a scroll to the
 * current company. Export requests raised by whichever view model is the current DataContext are
 * forwarded to the grid. On unload the view model is asked to save its column layout.
 */
using CMS.ViewModels;
using CMS.ViewModels.Addresses;
using CMS.Views.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CMS.Views.Addresses
{
    /// <summary>
    /// Interaction logic for WindowAddresses.xaml
    /// </summary>
    public partial class WindowAddresses : Controls.DocumentPanel
    {
        public WindowAddresses()
        {
            InitializeComponent();
            Unloaded += Window_Unloaded;
            Loaded += Window_Loaded;
            DataContextChanged += Window_DataContextChanged;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires again whenever the panel re-enters the visual tree, so detaching here
            // limits the flag and scroll to the first load.
            Loaded -= Window_Loaded;

            // UI initialized flag
            if (DataContext is IModuleViewModelBase viewModel)
                viewModel.IsUIInitialized = true;

            // Scroll to current company
            Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.ApplicationIdle,
                new Action(() =>
                {
                    if (DataContext is AddressesViewModel vm && vm.CurrentCompany != null)
                        dataGrid.ScrollIntoView((DataContext as AddressesViewModel).CurrentCompany);
                }));
        }

        /// <summary>
        /// Moving the ExportFile handler from the old view model to the new one keeps exports tied
        /// to the current DataContext and stops a replaced view model from driving this grid.
        /// </summary>
        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribe
            if (e.OldValue is IModuleViewModelBase vm_old)
                vm_old.ExportFile -= VM_ExportFile;

            // Subscribe
            if (e.NewValue is IModuleViewModelBase vm_new)
                vm_new.ExportFile += VM_ExportFile;
        }

        private void VM_ExportFile(object sender, Tools.General.ItemEventArgs<string> e)
        {
            // The string carried by the event is passed unchanged to the grid's Export call.
            dataGrid.Export(e.Item);
        }

        /// <summary>
        /// This handler is never detached, so the column layout is saved on every unload; nothing
        /// is saved when DataContext is not an IModuleViewModelBase.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            (DataContext as IModuleViewModelBase)?.SaveColumns();
        }
    }
}
