/*
 * Point-of-contact dialog. The caller supplies its view model through the ViewModel setter, which
 * becomes the DataContext for the bindings, and reads the outcome from DialogResult once the modal
 * window closes.
 */
#region Using Directives
using System.Windows;
using System.Windows.Controls;
using ES.Tools.Core.MVVM;
#endregion

namespace CMS.Views.Acquisition
{
    /// <summary>
    /// WindowPOC.
    /// </summary>
    public partial class WindowPOC : Window, IView
    {
        #region Construction
        /// <summary>
        /// Constructor.
        /// </summary>
        public WindowPOC()
        {
            InitializeComponent();

            Title = ResX.CMS.PointOfContact;
        }
        #endregion

        #region IView
        /// <summary>
        /// Set view model for data binding.
        /// </summary>
        public IViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
        #endregion

        #region Event implementation
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// ShowDialog returns true; no binding group is committed here, so the edits are left to
        /// the bindings and the caller.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void buttonSelectCommand_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
