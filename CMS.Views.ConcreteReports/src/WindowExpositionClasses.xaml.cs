/*
 * Code-behind for a dialog window that edits exposition classes through the view model set as its
 * DataContext. OK and Cancel close it by setting DialogResult to true or false, and the Delete key
 * clears a combo box's selection.
 */
using System.Windows.Controls;
using ES.Tools.Core.MVVM;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;

namespace CMS.Views.ConcreteReports
{
    /// <summary>
    /// Interaction logic for WindowExpositionClasses.xaml
    /// </summary>
    public partial class WindowExpositionClasses : System.Windows.Window, IView
    {
        public WindowExpositionClasses()
        {
            InitializeComponent();
            Title = ResX.CMS.ExpositionClass;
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

        /// <summary>
        /// Other keys are not handled here, so normal typing and navigation in the combo box still
        /// work.
        /// </summary>
        private void ComboBox_KeyDown (object sender, System.Windows.Input.KeyEventArgs e)
        {
            //Delete ComboBox item
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                (sender as ComboBox).SelectedItem = null;
                (sender as ComboBox).IsDropDownOpen = false;
            }
        }
    }
}
