/*
 * Shows a WPF dialog for a company and lets a view model layer drive it through IView without
 * touching the Window type directly. A view model passed to the ViewModel property becomes the
 * DataContext, so the XAML bindings resolve against it. The OK and Cancel buttons set
 * DialogResult, which ends a modal ShowDialog call with true or false.
 */
using ES.Tools.Core.MVVM;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CMS.Views.Addresses
{
    public partial class WindowCompany : Window, IView
    {
        #region Constructors

        public WindowCompany()
        {
            InitializeComponent();
            // The title comes from a resource string and is set after InitializeComponent, so it
            // replaces any title given in XAML.
            Title = ResX.CMS.Company;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// This property can only be set; it stores the view model as DataContext and can't be read
        /// back.
        /// </summary>
        public IViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }

        #endregion Properties

        #region IView Methods

        /// <summary>
        /// Window.ShowDialog blocks until DialogResult is set or the window closes.
        /// </summary>
        bool? IView.ShowDialog()
        {
            return ShowDialog();
        }

        void IView.Show()
        {
            Show();
        }

        void IView.Hide()
        {
            Hide();
        }

        void IView.Close()
        {
            Close();
        }

        Window IView.Owner
        {
            get
            {
                return Owner;
            }

            set
            {
                Owner = value;
            }
        }

        bool IView.Topmost
        {
            get
            {
                return Topmost;
            }

            set
            {
                Topmost = value;
            }
        }

        #endregion IView Methods

        #region Event handler methods

        private void ComboBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Delete clears the selection to null and closes the drop-down, so the combo box can
            // be left with no value.
            if (e.Key == Key.Delete)
            {
                (sender as ComboBox).SelectedItem = null;
                (sender as ComboBox).IsDropDownOpen = false;
            }
        }

        private void TextBox_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // This runs on every mouse move, so the hand cursor and underline last only while
            // either Alt key is held.
            if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
            {
                (sender as TextBox).Cursor = Cursors.Hand;
                (sender as TextBox).TextDecorations = TextDecorations.Underline;
            }
            else
            {
                (sender as TextBox).Cursor = Cursors.IBeam;
                (sender as TextBox).TextDecorations = null;
            }
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // When the window was opened with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return true.
            this.DialogResult = true;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // This closes a modal window the same way, with false as the result.
            this.DialogResult = false;
        }

        #endregion Event handler methods
    }
}
