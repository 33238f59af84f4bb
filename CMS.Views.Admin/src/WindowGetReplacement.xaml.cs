/*
 * Dialog code that holds its view model as DataContext and closes with false on Cancel, while OK
 * closes with true only once the view model's Validate returns true.
 */
using ES.Tools.Core.MVVM;
using CMS.ViewModels;

namespace CMS.Views.Admin
{
    /// <summary>
    /// Asks what takes the place of a deleted entry where it is used.
    /// </summary>
    public partial class WindowGetReplacement : System.Windows.Window, IView
    {
        public WindowGetReplacement()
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
            // The DataContext must be an IValidatingViewModel here; when validation fails, the
            // window stays open for another choice.
            if ((DataContext as IValidatingViewModel).Validate())
                DialogResult = true;
        }
    }
}
