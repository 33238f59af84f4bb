/*
 * Code-behind for a dialog window that shows a data grid of register entries, with the view model
 * it is given as its DataContext. That view model also decides whether the grid allows one or
 * several selected rows. OK and Cancel close the dialog by setting DialogResult, and pressing
 * Delete in a combo box clears its selection.
 */
using System.Windows.Controls;
using ES.Tools.Core.MVVM;
using Key = System.Windows.Input.Key;

namespace CMS.Views.ConcreteReports
{
    /// <summary>
    /// Interaction logic for WindowConcreteRegister.xaml
    /// </summary>
    public partial class WindowConcreteRegister : System.Windows.Window, IView
    {
        public WindowConcreteRegister()
        {
            InitializeComponent();
            Title = ResX.CMS.ConcreteRegister;
        }

        #region IView Implementation

        public IViewModel ViewModel { get => DataContext as IViewModel;
            set {
                DataContext = value;
                // The value is read as a ConcreteRegisterViewModel to get its MultiSelect flag:
                // true gives Extended, where several rows can be selected, and false gives Single.
                DataGrid.SelectionMode = ((value as ViewModels.ConcreteReports.ConcreteRegisterViewModel).MultiSelect ? DataGridSelectionMode.Extended : DataGridSelectionMode.Single);
            } }

        #endregion

        private void buttonCancel_Click (object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void buttonOK_Click (object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void ComboBox_KeyDown (object sender, System.Windows.Input.KeyEventArgs e)
        {
            //Delete ComboBox item
            if (e.Key == Key.Delete)
            {
                (sender as ComboBox).SelectedItem = null;
                (sender as ComboBox).IsDropDownOpen = false;
            }
        }
    }
}
