using ES.Tools.Core.MVVM;
using CMS.ViewModels;

namespace CMS.Views.Admin
{
    /// <summary>
    /// A check of the QC library: phase, trade and text; approves a check that waits.
    /// </summary>
    public partial class WindowQCTemplate : System.Windows.Window, IView
    {
        public WindowQCTemplate()
        {
            InitializeComponent();
            Title = ResX.CMS.QCTemplate;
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
            if ((DataContext as IValidatingViewModel).Validate())
                DialogResult = true;
        }
    }
}
