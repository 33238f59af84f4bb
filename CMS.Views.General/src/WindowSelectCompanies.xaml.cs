/*
 * A modal dialog that picks companies from a SelectCompaniesViewModel. The ViewModel setter sets
 * the list box's selection mode from MultiSelect, each selection change rewrites the view model's
 * SelectedCompanies, and OK or a double click on a selected item closes with true only when the
 * view model validates. ViewModel must be set before the dialog is used, with an object that is
 * both a SelectCompaniesViewModel and an IValidatingViewModel, because the handlers cast to both.
 */
namespace CMS.Views.General
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using CMS.Model;
    using CMS.ViewModels;
    using CMS.ViewModels.General;

    using ES.Tools.Core.MVVM;

    /// <summary>
    /// Picks one company, or several when the view model allows it (SelectedCompanies).
    /// </summary>
    public partial class WindowSelectCompanies : Window, IView
    {
        public WindowSelectCompanies()
        {
            InitializeComponent();
            Title = ResX.CMS.Companies;
        }

        public IViewModel ViewModel
        {
            get => DataContext as IViewModel;
            set
            {
                DataContext = value;
                // The mode is set here rather than in the constructor because it depends on the
                // view model.
                listBoxCompanies.SelectionMode = (value as SelectCompaniesViewModel).MultiSelect ? SelectionMode.Extended : SelectionMode.Single;
            }
        }

        /// <summary>
        /// A list box's selected items can't be bound, so they are handed to the view model here.
        /// </summary>
        private void listBoxCompanies_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selected = (DataContext as SelectCompaniesViewModel).SelectedCompanies;
            // Clearing and then adding every selected item, rather than applying only the added
            // and removed items, keeps SelectedCompanies equal to the whole current selection
            // after each change.
            selected.Clear();
            selected.AddRange(listBoxCompanies.SelectedItems.Cast<Company>());
        }

        private void listBoxCompanies_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click while nothing is selected does nothing; otherwise it acts like OK,
            // validation included.
            if (listBoxCompanies.SelectedItem != null)
            {
                buttonOK_Click(sender, e);
            }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // When validation fails, DialogResult stays unset, so the dialog stays open.
            if ((ViewModel as IValidatingViewModel).Validate())
            {
                DialogResult = true;
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
