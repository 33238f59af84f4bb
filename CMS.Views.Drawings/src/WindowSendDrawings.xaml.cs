using ES.Tools.Core.MVVM;
using System.Windows;

namespace CMS.Views.Drawings
{
    public partial class WindowSendDrawings : Window, IView
    {
        /// <summary>
        /// Dialog for one dispatch of drawings: who sent it to whom, and the drawings sent.
        /// </summary>
        public WindowSendDrawings()
        {
            InitializeComponent();
            Title = ResX.CMS.Dispatch;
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
