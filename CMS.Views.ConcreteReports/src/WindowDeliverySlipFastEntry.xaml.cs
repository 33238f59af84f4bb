/*
 * Code-behind for a quick-entry version of the delivery slip dialog, with the view model as its
 * DataContext and a title joining the delivery slip and fast entry resource strings with a dash.
 */
using ES.Tools.Core.MVVM;
using CMS.ViewModels.ConcreteReports;
using System.Windows.Controls;

namespace CMS.Views.ConcreteReports
{
    /// <summary>
    /// Interaction logic for WindowDeliverySlipFastEntry.xaml
    /// </summary>
    public partial class WindowDeliverySlipFastEntry : System.Windows.Window, IView
    {
        public WindowDeliverySlipFastEntry ()
        {
            InitializeComponent ();
            Title = ResX.CMS.DeliverySlip + " - " + ResX.CMS.FastEntry;
        }

        #region IView Implementation

        public IViewModel ViewModel { get => DataContext as IViewModel; set => DataContext = value; }

        #endregion

        private void buttonCancel_Click (object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Unlike the full delivery slip dialog, OK closes here without calling any validation.
        /// </summary>
        private void buttonOK_Click (object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
