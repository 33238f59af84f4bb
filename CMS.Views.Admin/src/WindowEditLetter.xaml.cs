/*
 * Dialog code for a letter template, set up like the other edit windows: a title from resources,
 * the view model held as DataContext, and Cancel and OK ending a modal showing with false or true.
 */
using ES.Tools.Core.MVVM;

namespace CMS.Views.Admin
{
    /// <summary>
    /// A letter template: name, subject, start and end.
    /// </summary>
    public partial class WindowEditLetter : System.Windows.Window, IView
    {
        public WindowEditLetter()
        {
            InitializeComponent();
            Title = ResX.CMS.Letter;
        }

        #region IView Implementation

        public IViewModel ViewModel { get => DataContext as IViewModel; set => DataContext = value; }

        #endregion

        private void buttonCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void buttonOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
