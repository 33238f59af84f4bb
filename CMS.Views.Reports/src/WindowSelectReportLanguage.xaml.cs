using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Reports
{
    /// <summary>
    /// Picks the language of a new translation of a report.
    /// </summary>
    public partial class WindowSelectReportLanguage : Window, IView
    {
        public WindowSelectReportLanguage()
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
