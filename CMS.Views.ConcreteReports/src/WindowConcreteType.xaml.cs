/*
 * Code-behind for a dialog window that edits a concrete type through the view model set as its
 * DataContext. OK and Cancel close it with a true or false DialogResult, with no validation step.
 */
using System.Windows.Controls;
using ES.Tools.Core.MVVM;
using Key = System.Windows.Input.Key;

namespace CMS.Views.ConcreteReports
{
    /// <summary>
    /// Interaction logic for WindowConcreteType.xaml
    /// </summary>
    public partial class WindowConcreteType : System.Windows.Window, IView
    {
        public WindowConcreteType()
        {
            InitializeComponent();
            Title = ResX.CMS.ConcreteType;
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
            DialogResult = true;
        }
        /// <summary>
        /// Pressing Delete clears the combo box's selected item and closes its drop-down, so a
        /// choice can be removed rather than only replaced; other keys are left to the combo box.
        /// </summary>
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
