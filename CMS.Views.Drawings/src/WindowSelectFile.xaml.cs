using ES.Tools.Core.MVVM;
using System.Windows;

namespace CMS.Views.Drawings
{
    public partial class WindowSelectFile : Window, IView
    {
        /// <summary>
        /// Dialog that picks one of a drawing version's files by name; a double click picks and
        /// closes.
        /// </summary>
        public WindowSelectFile()
        {
            InitializeComponent();
            Title = ResX.CMS.Files;
        }

        public IViewModel ViewModel
        {
            get { return DataContext as IViewModel; }
            set { DataContext = value; }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
