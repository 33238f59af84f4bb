/*
 * Dispatch dialog for drawings. Assigning the view model also routes its export requests to this
 * window's data grid. A toggle button opens its context menu with a left click, and the menu's
 * open and closed events keep the toggle's checked state matching the menu.
 */
using CMS.ResX;
using CMS.ViewModels;
using CMS.Views.Helpers;
using ES.Tools.Core.MVVM;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace CMS.Views.Drawings
{
    public partial class WindowSendingItems : Window, IView
    {
        public WindowSendingItems()
        {
            InitializeComponent();
            Title = ResX.CMS.DispatchDrawing;
        }

        public IViewModel ViewModel
        {
            get
            {
                return this.DataContext as IViewModel;
            }
            set
            {
                // The DataContext must also implement IModuleViewModelBase, or the null result
                // makes the subscription throw. Each ExportFile event calls
                // DataGridExtensions.Export with dataGrid and the event's Item.
                DataContext = value;

                (this.DataContext as IModuleViewModelBase).ExportFile += (obj, args) => DataGridExtensions.Export(dataGrid, args.Item);
            }
        }

        /// <summary>
        /// OK is the only button handler here, and it closes the dialog with a true result.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// Keeps the toggle checked for as long as the menu is open.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            ToggleButtonAdd.IsChecked = true;
        }

        /// <summary>
        /// Closed also fires when the menu is dismissed by clicking elsewhere, so the toggle is
        /// unchecked in every case.
        /// </summary>
        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            ToggleButtonAdd.IsChecked = false;
        }

        /// <summary>
        /// Opens the menu on a left click instead of waiting for the usual right-click context menu
        /// behaviour.
        /// </summary>
        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // The sender must be a ToggleButton that has a ContextMenu; otherwise the next
                // lines throw.
                var toggleButton = sender as ToggleButton;
                var contextMenu = toggleButton.ContextMenu;
                // Setting the placement target to the toggle makes Bottom place the menu directly
                // below the button.
                contextMenu.PlacementTarget = toggleButton;
                contextMenu.Placement = PlacementMode.Bottom;
                contextMenu.IsOpen = true;
            }
        }
    }
}
