/*
 * Code-behind for the photo details dialog: through IView a view model becomes its DataContext and
 * callers can show, own or close it. It also handles OK and Cancel, clearing a combo box with
 * Delete, and opening the rotate button's menu.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Photos
{
    public partial class WindowPhoto : Window, IView
    {
        public WindowPhoto()
        {
            InitializeComponent();
            Title = ResX.CMS.PhotoDetails;
        }

        #region IView

        public IViewModel ViewModel
        {
            // Returns null when DataContext holds anything other than an IViewModel, including
            // when nothing has been set.
            get => DataContext as IViewModel;
            set => DataContext = value;
        }

        bool? IView.ShowDialog() => ShowDialog();

        Window IView.Owner
        {
            get => Owner;
            set => Owner = value;
        }

        void IView.Show() => Show();
        void IView.Hide() => Hide();
        void IView.Close() => Close();
        bool IView.Topmost
        {
            get => Topmost;
            set => Topmost = value;
        }

        #endregion

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, and that call then
            // returns false; OK does the same with true.
            DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete empties the selection and closes the drop-down, so the user can clear the
            // choice from the keyboard.
            if (e.Key == Key.Delete)
            {
                (sender as ComboBox).SelectedItem = null;
                (sender as ComboBox).IsDropDownOpen = false;
            }
        }
        /// <summary>
        /// Rotate Picture
        /// </summary>
        private void rotateButton_Click(object sender, RoutedEventArgs e)
        {
            // On click of the rotate button, the contextmenu will pop-up
            var button = sender as Button;
            if (button == null || button.ContextMenu == null)
                return;
            // Anchoring the menu to the button with Bottom placement makes it open just under the
            // button instead of at the mouse pointer.
            button.ContextMenu.PlacementTarget = button;
            button.ContextMenu.Placement = PlacementMode.Bottom;
            button.ContextMenu.IsOpen = true;
        }
    }
}
