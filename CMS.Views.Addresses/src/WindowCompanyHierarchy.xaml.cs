/*
 * Dialog window that shows a company hierarchy in a tree and keeps its view model as the
 * DataContext. Each change of the tree selection is copied into the view model as the selected
 * company, so the value is current when OK sets DialogResult to true. Cancel sets it to false.
 */
using CMS.ViewModels.Addresses;
using ES.Tools.Core.MVVM;
using System.Windows;
using System.Windows.Controls;

namespace CMS.Views.Addresses
{
    /// <summary>
    /// Interaction logic for WindowCompanyHierarchy.xaml
    /// </summary>
    public partial class WindowCompanyHierarchy : Window, IView
    {
        public WindowCompanyHierarchy()
        {
            InitializeComponent();

            Title = ResX.CMS.CompanyHierarchy;
        }

        #region IView

        public IViewModel ViewModel
        {
            get { return DataContext as IViewModel; }
            set { DataContext = value; }
        }

        #endregion

        #region TreeView

        /// <summary>
        /// The tree's items are CompanyHierarchyModel nodes; only the Company inside the chosen
        /// node is stored on the view model.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            (DataContext as CompanyHierarchyViewModel).SelectedCompany = ((e.NewValue as CompanyHierarchyModel).Company);
        }

        #endregion

        #region Window

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        #endregion
    }
}
