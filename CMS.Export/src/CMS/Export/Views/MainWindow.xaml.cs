/*
 * A WPF dialog lists companies, lets the user narrow them with a search box and pick one or more
 * rows, and closes with DialogResult true or false. The caller assigns Companies before showing
 * the dialog, which makes the list the DataContext and sorts and groups the list's default
 * collection view. Typing in the search box installs a filter on that same view. The OK button is
 * enabled only while at least one company is selected, and SelectedCompanies gives the caller
 * those picks.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CMS.Model;

namespace CMS.Export.Views {
    public partial class MainWindow : Window {
        public MainWindow() {
            InitializeComponent();
        }
        public List<Company> Companies {
            get {
                return DataContext as List<Company>;
            }
            set {
                DataContext = value;
                // GetDefaultView returns the view shared for this list, so the sorting and
                // grouping set here and the filter set in filterCompanies act on the same view.
                CollectionView dataView = CollectionViewSource.GetDefaultView(DataContext) as CollectionView;
                if (dataView != null) {
                    // Name is the primary sort key and Category only orders companies that share a
                    // name; grouping by Category is applied on top of that order.
                    dataView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                    dataView.SortDescriptions.Add(new SortDescription("Category", ListSortDirection.Ascending));
                    dataView.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
                }
            }
        }
        public List<Company> SelectedCompanies {
            get {
                var companies = new List<Company>();
                // Selected items that are not Company objects are skipped, so the result can be
                // shorter than the grid's selection count.
                if (dataGrid.SelectedItems != null) {
                    for (int i = 0; i < dataGrid.SelectedItems.Count; i++) {
                        Company company = dataGrid.SelectedItems[i] as Company;
                        if (company != null) {
                            companies.Add(company);
                        }
                    }
                }
                return companies;
            }
        }


        private void ButtonOK_Click(object sender, RoutedEventArgs e) {
            DialogResult = true;
        }
        private void ButtonCancel_Click(object sender, RoutedEventArgs e) {
            DialogResult = false;
        }

        private void textBoxSearch_TextChanged(object sender, TextChangedEventArgs e) {
            filterCompanies();
        }
        /// <summary>
        /// Assigning Filter makes the view re-evaluate every item, even when the same predicate is
        /// already set, which is how each keystroke refreshes the visible rows.
        /// </summary>
        private void filterCompanies() {
            CollectionView dataView = CollectionViewSource.GetDefaultView(DataContext) as CollectionView;
            if(dataView != null) { 
                dataView.Filter = filter;
            }
        }
        private bool filter(object obj) {
            if (!(obj is Company)) {
                return false;
            }
            Company company = (Company)obj;
            // Empty or whitespace-only search text shows every company.
            if (string.IsNullOrWhiteSpace(textBoxSearch.Text) || textBoxSearch.Text.Length < 1) {
                return true;
            }
            // The test is a case-insensitive substring match, and the first hit keeps the row. For
            // example, "ber" keeps a company whose town is "Berlin" even if no other field
            // matches.
            string lowerSearchString = textBoxSearch.Text.ToLower();
            if (company.Name != null && company.Name.ToLower().Contains(lowerSearchString)) {
                return true;
            }
            if (company.Address1 != null && company.Address1.ToLower().Contains(lowerSearchString)) {
                return true;
            }
            if (company.Address2 != null && company.Address2.ToLower().Contains(lowerSearchString)) {
                return true;
            }
            if (company.Address3 != null && company.Address3.ToLower().Contains(lowerSearchString)) {
                return true;
            }
            if (company.Country != null && company.Country.Name.ToLower().Contains(lowerSearchString)) {
                return true;
            }
            if (company.Town != null && company.Town.ToLower().Contains(lowerSearchString)) {
                return true;
            }
            return false;
        }

        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // This runs on every selection change, so removing the last selection disables OK
            // again.
            ButtonOK.IsEnabled = SelectedCompanies.Count > 0;
        }
    }
}
