using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Emails
{
    /// <summary>
    /// The global or project e-mail lists with their addresses; OK hands the selected list to the
    /// caller.
    /// </summary>
    public partial class WindowEmailLists : Window, IView
    {
        public WindowEmailLists()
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
