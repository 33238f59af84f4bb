using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Users
{
    /// <summary>
    /// Interaction logic for WindowRoles.xaml
    /// </summary>
    public partial class WindowRoles : Window, IView
    {
        public WindowRoles()
        {
            InitializeComponent();
            Title = ResX.CMS.EditRoles;
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set => DataContext = value;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
