using ES.Tools.Core.MVVM;

namespace CMS.Views.Admin
{
    /// <summary>
    /// The options of the suite: general settings, logos, e-mail lists and the lists of values.
    /// </summary>
    public partial class WindowOptions : System.Windows.Window, IView
    {
        public WindowOptions()
        {
            InitializeComponent();
            Title = ResX.CMS.Options;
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
