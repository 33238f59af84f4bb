using CMS.Tools.General;
using CMS.ViewModels;
using CMS.Views.Controls;
using CMS.Views.Helpers;
using System.Windows;

namespace CMS.Views.Emails
{
    /// <summary>
    /// The e-mails module: the user's sent e-mails, the selected one with its attachments.
    /// </summary>
    public partial class WindowEmails : DocumentPanel
    {
        public WindowEmails()
        {
            InitializeComponent();
            this.Unloaded += Window_Unloaded;
            this.DataContextChanged += Window_DataContextChanged;
        }

        /// <summary>
        /// Only the current view model drives exports into this grid.
        /// </summary>
        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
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
            dataGrid.Export(e.Item);
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as IModuleViewModelBase)?.SaveColumns();
        }
    }
}
