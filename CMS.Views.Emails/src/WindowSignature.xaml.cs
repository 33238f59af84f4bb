using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Emails
{
    /// <summary>
    /// Edits the user's e-mail signature; the caller saves it on OK.
    /// </summary>
    public partial class WindowSignature : Window, IView
    {
        public WindowSignature()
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
