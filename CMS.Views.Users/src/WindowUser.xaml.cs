using System.Windows;
using System.Windows.Input;
using CMS.ViewModels;
using CMS.ViewModels.Users;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Users
{
    /// <summary>
    /// Interaction logic for WindowUser.xaml
    /// </summary>
    public partial class WindowUser : Window, IView
    {
        public WindowUser()
        {
            InitializeComponent();
            Title = ResX.CMS.EditUser;
            Loaded += (sender, args) => Keyboard.Focus(textBoxUserName);
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set => DataContext = value;
        }

        /// <summary>
        /// Delete clears the employee or the project.
        /// </summary>
        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                (sender as System.Windows.Controls.ComboBox).SelectedItem = null;
                (sender as System.Windows.Controls.ComboBox).IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// The user administration saves whatever the user holds when the dialog closes, so a
        /// cancel sets the data back first.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as UserViewModel).RevertChanges();
            DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            if ((DataContext as IValidatingViewModel).Validate())
            {
                DialogResult = true;
            }
        }
    }
}
