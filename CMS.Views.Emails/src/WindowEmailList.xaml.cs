using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Emails
{
    /// <summary>
    /// The addresses of one e-mail list; each change is saved as it is made.
    /// </summary>
    public partial class WindowEmailList : Window, IView
    {
        public WindowEmailList()
        {
            InitializeComponent();
        }

        public IViewModel ViewModel
        {
            get { return this.DataContext as IViewModel; }
            set { this.DataContext = value; }
        }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        { DialogResult = true; }
    }
}
