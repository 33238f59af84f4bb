/*
 * Code-behind for a dialog window that edits a concrete test through the view model set as its
 * DataContext; Cancel closes it with a false result.
 */
using System.Windows.Controls;
using ES.Tools.Core.MVVM;
using CMS.ViewModels.ConcreteReports;
using CMS.ViewModels;

namespace CMS.Views.ConcreteReports
{
    /// <summary>
    /// Interaction logic for WindowConcreteTest.xaml
    /// </summary>
    public partial class WindowConcreteTest : System.Windows.Window, IView
    {
        public WindowConcreteTest ()
        {
            InitializeComponent ();
            Title = ResX.CMS.ConcreteTest;
        }

        #region IView Implementation

        public IViewModel ViewModel { get => DataContext as IViewModel; set => DataContext = value; }

        #endregion

        private void buttonCancel_Click (object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void buttonOK_Click (object sender, System.Windows.RoutedEventArgs e)
        {
            // OK closes the dialog only when the view model's Validate returns true; otherwise the
            // window stays open.
            if ((DataContext as IValidatingViewModel).Validate ())
                DialogResult = true;
        }
    }
}
