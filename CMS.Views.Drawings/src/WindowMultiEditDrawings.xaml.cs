/*
 * Edits several drawings at once in a modal dialog with no validation of its own. OK and Cancel
 * set DialogResult to true or false at once, and the view model set through ViewModel becomes the
 * DataContext.
 */
using CMS.ViewModels.Drawings;
using ES.Tools.Core.MVVM;
using System.Windows;

namespace CMS.Views.Drawings
{
    public partial class WindowMultiEditDrawings : Window, IView
    {
        public WindowMultiEditDrawings()
        {
            InitializeComponent();
            Title = ResX.CMS.EditMultipleItems;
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
