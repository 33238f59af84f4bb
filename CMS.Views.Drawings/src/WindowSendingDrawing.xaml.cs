/*
 * Code-behind for the modal dispatch dialog. It titles the window from localized resources, stores
 * the view model as the DataContext, and closes with DialogResult true on OK or false on Cancel.
 */
using CMS.ResX;
using ES.Tools.Core.MVVM;
using System.Windows;

namespace CMS.Views.Drawings
{
    public partial class WindowSendingDrawing : Window, IView
    {
        public WindowSendingDrawing()
        {
            InitializeComponent();
            Title = ResX.CMS.Dispatch;
        }

        public IViewModel ViewModel
        {
            get
            {
                return this.DataContext as IViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult ends ShowDialog and hands this value back to the caller.
            DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
