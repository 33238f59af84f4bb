using ES.Tools.Core.MVVM;

namespace CMS.Views.Admin
{
    /// <summary>
    /// The names of an entry of a list of values in each language.
    /// </summary>
    public partial class WindowEditOption : System.Windows.Window, IView
    {
        public WindowEditOption()
        {
            InitializeComponent();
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
    }
}
