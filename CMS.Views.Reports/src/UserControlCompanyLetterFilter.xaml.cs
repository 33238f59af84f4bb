/*
 * Filters a letters-sent report with two combo boxes, one of letters and one of companies, each
 * starting on its first item when it has any. Letter items are matched by name against the chosen
 * letter, and company items against the chosen company. The chosen company is kept in a static
 * field, so a later filter whose list contains it starts on it.
 */
using System.Collections.Generic;
using CMS.Controllers.Reports;
using System.Windows.Controls;
using System;
using System.Linq;
using CMS.Model;

namespace CMS.Views.Reports
{
    /// <summary>
    /// Interaction logic for UserControlCompanyLetterFilter.xaml
    /// </summary>
    public partial class UserControlCompanyLetterFilter : UserControlFilter
    {
        private static Company company;


        private UserControlCompanyLetterFilter()
        {
            InitializeComponent();
        }

        public UserControlCompanyLetterFilter(List<ProjectLetter> letters, IList<Company> companies) : this()
        {
            comboBoxLetters.ItemsSource = letters;
            if(comboBoxLetters.Items.Count > 0)
                comboBoxLetters.SelectedItem = comboBoxLetters.Items[0];
            comboBoxCompanies.ItemsSource = companies;
            // Restore the remembered company when this list holds it; otherwise fall back to the
            // first company.
            if(company != null && companies.Contains(company))
            {
                comboBoxCompanies.SelectedItem = company;
            }
            else if (comboBoxCompanies.Items.Count > 0)
                comboBoxCompanies.SelectedItem = comboBoxCompanies.Items[0];

            
            comboBoxCompanies.SelectionChanged += (sender, args) => company = comboBoxCompanies.SelectedItem as Company;
        }

        public override bool PassesFilter<T>(T item)
        {
            // The letter check comes first, so an item that is both a letter and a company is
            // judged by letter alone. An empty selection fails the item rather than passing it.
            if (item is ILetterFilterable)
            {
                ILetterFilterable letter = item as ILetterFilterable;
                return comboBoxLetters.SelectedItem != null && (comboBoxLetters.SelectedItem as ProjectLetter).Name == letter.Name;
            }
            else if (item is ICompanyFilterable)
            {
                // This local shadows the static field, which stays unchanged here.
                ICompanyFilterable company = item as ICompanyFilterable;
                return comboBoxCompanies.SelectedItem != null && (comboBoxCompanies.SelectedItem as Company).Name == company.Name;
            }
            // Items that are neither letters nor companies never pass.
            return false;
        }

        public override IEnumerable<Tuple<ModuleType, ReportDataType>> ModuleDataTypes
        {
            get
            {
                return new Tuple<ModuleType, ReportDataType>[]
                {
                    Tuple.Create(ModuleType.SupllierLetter, ReportDataType.LettersSent)
                };
            }
        }
    }
}
