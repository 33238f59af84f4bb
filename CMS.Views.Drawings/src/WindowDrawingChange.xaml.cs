/*
 * Shows a drawing change in a modal dialog with no checks of its own. OK and Cancel set
 * DialogResult to true or false at once, which closes a window opened with ShowDialog.
 */
using CMS.ViewModels.Drawings;
using ES.Tools.Core.MVVM;
using System.Windows;

namespace CMS.Views.Drawings
{
    public partial class WindowDrawingChange : Window, IView
    {
        public WindowDrawingChange()
        {
            InitializeComponent();
            Title = ResX.CMS.Change;
        }

        public IViewModel ViewModel
        {
            get { return DataContext as IViewModel; }
            set { DataContext = value; }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
