using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.Views.Users
{
    /// <summary>
    /// Interaction logic for WindowLogins.xaml
    /// </summary>
    public partial class WindowLogins : Window, IView
    {
        public WindowLogins()
        {
            InitializeComponent();
            Title = ResX.CMS.ShowLogins;
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set => DataContext = value;
        }
    }
}
