using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Emails
{
    /// <summary>
    /// Edits the name and address of an e-mail list's entry; the caller saves on OK and restores
    /// the entry on cancel.
    /// </summary>
    public partial class WindowEmailListItem : Window, IView
    {
        public WindowEmailListItem()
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
