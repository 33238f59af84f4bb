using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Reports
{
    /// <summary>
    /// Edits a report's name, data type, standard language and its translations; a cancel lets
    /// the caller drop a report that it has just added.
    /// </summary>
    public partial class WindowReportData : Window, IView
    {
        public WindowReportData()
        {
            InitializeComponent();
        }

        public IViewModel ViewModel
        {
            get { return this.DataContext as IViewModel; }
            set { this.DataContext = value; }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        { DialogResult = true; }
    }
}
