using ES.Tools.Core.MVVM;

namespace CMS.Views.Admin
{
    /// <summary>
    /// The deleted projects, companies and employees: restore or delete for good.
    /// </summary>
    public partial class WindowRecycleBin : System.Windows.Window, IView
    {
        public WindowRecycleBin()
        {
            InitializeComponent();
        }

        #region IView Implementation

        public IViewModel ViewModel { get => DataContext as IViewModel; set => DataContext = value; }

        #endregion

        private void buttonClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }
    }
}
