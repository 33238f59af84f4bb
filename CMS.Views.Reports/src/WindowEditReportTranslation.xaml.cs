/*
 * Dialog that keeps its view model in DataContext; the OK button closes it by setting DialogResult
 * to true.
 */
using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Reports
{
    public partial class WindowEditReportTranslation : Window, IView
    {
        public WindowEditReportTranslation()
        {
            InitializeComponent();
        }

        public IViewModel ViewModel
        {
            get { return this.DataContext as IViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// This only works when the window was opened with ShowDialog, which then returns true.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        { DialogResult = true; }
    }
}
