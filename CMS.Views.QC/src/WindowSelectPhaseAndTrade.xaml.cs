/*
 * Dialog for picking a phase and trade, with a localized Add title. OK closes the dialog with true
 * only when the view model's validation passes, and Cancel closes it with false.
 */
#region Using

#region .NET
using System.Windows;
#endregion

#region Engine
using ES.Tools.Core.MVVM;
#endregion

#region CMS
using CMS.ViewModels;
#endregion

#endregion

namespace CMS.Views.QC
{
    /// <summary>
    /// Interaction logic for WindowSelectPhaseAndTrade.xaml
    /// </summary>
    public partial class WindowSelectPhaseAndTrade : Window, IView
    {
        public WindowSelectPhaseAndTrade()
        {
            this.InitializeComponent();

            Title = CMS.ResX.CMS.Add;
        }

        #region IView

        public ES.Tools.Core.MVVM.IViewModel ViewModel
        {
            get { return DataContext as IViewModel; }
            set { DataContext = value; }
        }

        #endregion

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // The DataContext must implement IValidatingViewModel. When Validate returns false the
            // dialog stays open, so the user can correct the input.
            if ((DataContext as IValidatingViewModel).Validate())
                DialogResult = true;
        }
    }
}
