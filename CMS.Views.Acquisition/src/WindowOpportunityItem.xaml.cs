/*
 * Dialog for a single opportunity activity; its view model is assigned through the ViewModel
 * setter as DataContext, and its buttons only set DialogResult.
 */
#region Using Directives
using System.Windows;
using System.Windows.Controls;
using ES.Tools.Core.MVVM;
#endregion

namespace CMS.Views.Acquisition
{
    /// <summary>
    /// WindowOpportunityItem.
    /// </summary>
    public partial class WindowOpportunityItem : Window, IView
    {
        #region Construction
        /// <summary>
        /// Constructor.
        /// </summary>
        public WindowOpportunityItem()
        {
            InitializeComponent();

            Title = ResX.CMS.Activity;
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
            // ShowDialog returns false to the caller.
            DialogResult = false;
        }

        /// <summary>
        /// Unlike the opportunity dialog, OK commits no binding group first; it only closes the
        /// modal window with a true result.
        /// </summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        #endregion
    }
}
