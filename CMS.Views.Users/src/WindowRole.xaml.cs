using System.Windows;
using System.Windows.Input;
using CMS.ViewModels;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Users
{
    /// <summary>
    /// Interaction logic for WindowRole.xaml
    /// </summary>
    public partial class WindowRole : Window, IView
    {
        public WindowRole()
        {
            InitializeComponent();
            Title = ResX.CMS.EditRoles;
            Loaded += (sender, args) => Keyboard.Focus(textBoxName);
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set => DataContext = value;
        }

        /// <summary>
        /// Delete clears the region.
        /// </summary>
        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                (sender as System.Windows.Controls.ComboBox).SelectedItem = null;
                (sender as System.Windows.Controls.ComboBox).IsDropDownOpen = false;
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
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
