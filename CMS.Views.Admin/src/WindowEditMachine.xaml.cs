/*
 * Window for editing a machine: its title comes from resources, its view model is its DataContext,
 * and OK or Cancel set DialogResult to true or false, which closes it when shown modally.
 */
using ES.Tools.Core.MVVM;

namespace CMS.Views.Admin
{
    /// <summary>
    /// A machine of the library: its name.
    /// </summary>
    public partial class WindowEditMachine : System.Windows.Window, IView
    {
        public WindowEditMachine()
        {
            InitializeComponent();
            Title = ResX.CMS.Machine;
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
