/*
 * Dialog for editing several opportunities at once; its view model arrives through the ViewModel
 * setter as DataContext, and OK and Cancel end the modal session by setting DialogResult without
 * committing or validating a binding group.
 */
#region Using Directives
using System.Windows;
using System.Windows.Controls;
using ES.Tools.Core.MVVM;
#endregion

namespace CMS.Views.Acquisition
{
    /// <summary>
    /// Opportunity dialog window.
    /// </summary>
    public partial class WindowMultiEditOpportunities : Window, IView
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public WindowMultiEditOpportunities()
        {
            InitializeComponent();

            Title = ResX.CMS.EditMultipleItems;
        }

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

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog, which then returns this
            // value to the caller.
            DialogResult = false;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
