/*
 * Lets the user pick several company categories from a list and passes only items that are one of
 * the picked categories. No category is selected at the start, so every item fails until the user
 * picks some.
 */
using CMS.Controllers.Reports;
using CMS.Model;
using System;
using System.Collections.Generic;

namespace CMS.Views.Reports
{
    /// <summary>
    /// Interaction logic for UserControlProjectCompaniesFilter.xaml
    /// </summary>
    public partial class UserControlProjectCompaniesFilter : UserControlFilter
    {
        private UserControlProjectCompaniesFilter()
        {
            InitializeComponent();
        }

        public UserControlProjectCompaniesFilter(IList<CompanyCategory> categories) : this()
        {
            comboBox.ItemsSource = categories;
        }

        public override bool PassesFilter<T>(T item)
        {
            // Anything that is not a CompanyCategory fails before the selection is scanned.
            if (!(item is CompanyCategory))
                return false;

            foreach(CompanyCategory category in comboBox.SelectedItems)
            {
                // Stops at the first picked category that equals the item under ==.
                if (item as CompanyCategory == category)
                    return true;
            }
            return false;
        }
        public override IEnumerable<Tuple<ModuleType, ReportDataType>> ModuleDataTypes
        {
            get
            {
                return new Tuple<ModuleType, ReportDataType>[] 
                { 
                    Tuple.Create(ModuleType.ProjectSupplier,ReportDataType.SelectedCompanies) 
                };
            }
        }
    }
}
