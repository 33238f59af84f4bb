/*
 * Lets the user pick one company from a combo box and reports whether report items match it by
 * name. The chosen company is kept in a static field, so a filter built later with a list that
 * contains it starts on the same company.
 */
using CMS.Model;
using System.Collections.Generic;
using CMS.Controllers.Reports;
using System.Linq;
using System.Windows.Controls;
using System;

namespace CMS.Views.Reports
{
    /// <summary>
    /// Interaction logic for UserControlCompaniesFilter.xaml
    /// </summary>
    public partial class UserControlCompaniesFilter : UserControlFilter
    {
        /// <summary>
        /// Shared by every instance and outlives the control; only the selection-changed handler
        /// writes it.
        /// </summary>
        private static Company company;

        public UserControlCompaniesFilter()
        {
            InitializeComponent();
        }

        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            company = comboBox.SelectedItem as Company;
        }

        public UserControlCompaniesFilter(IList<Company> companies) : this()
        {
            comboBox.ItemsSource = companies;
            if(company != null && companies.Contains(company))
            {
                comboBox.SelectedItem = company;
            }

            // Hooked up after the restore, so selection changes made while setting up never
            // overwrite the remembered company.
            comboBox.SelectionChanged += comboBox_SelectionChanged;
        }

        public override bool PassesFilter<T>(T item)
        {
            // With no company chosen, every item passes.
            if (comboBox.SelectedItem == null)
                return true;

            if (!(item is ICompanyFilterable))
                return false;
            // Matching is by name text: if the chosen company is named "North", any item whose
            // Name is "North" passes.
            if ((item as ICompanyFilterable).Name == (comboBox.SelectedItem as Company).Name)
                return true;

            return false;
        }

        public override IEnumerable<Tuple<ModuleType, ReportDataType>> ModuleDataTypes
        {
            get
            {
                return new Tuple<ModuleType, ReportDataType>[]
                {
                    Tuple.Create(ModuleType.Companies, ReportDataType.Companies)
                };
            }
        }
    }
}
