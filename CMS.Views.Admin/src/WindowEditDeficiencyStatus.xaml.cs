/*
 * Dialog code for a deficiency status: the title comes from resources, the view model is the
 * window's DataContext, and Cancel or OK closes a modal showing with DialogResult false or true,
 * with no checks here.
 */
using ES.Tools.Core.MVVM;

namespace CMS.Views.Admin
{
    /// <summary>
    /// The names of a deficiency status and whether it closes a deficiency.
    /// </summary>
    public partial class WindowEditDeficiencyStatus : System.Windows.Window, IView
    {
        public WindowEditDeficiencyStatus()
        {
            InitializeComponent();
            Title = ResX.CMS.DeficiencyStatus;
        }

        #region IView Implementation

        /// <summary>
        /// Reads back null when the DataContext isn't an IViewModel.
        /// </summary>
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
