/*
 * Backs a company-picker dialog: it holds the given company list, narrows that list's default
 * collection view by case-insensitive text whenever TextFilter changes, and tracks the chosen
 * company. Validate allows acceptance only when SelectedCompany is set, and warns the user
 * otherwise.
 */
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using Strings = CMS.ResX.CMS;

namespace CMS.ViewModels.General
{
    public class SelectCompaniesViewModel : ViewModel, IValidatingViewModel
    {
        public SelectCompaniesViewModel(List<Company> companies, bool multiSelect)
        {
            Companies = companies;
            MultiSelect = multiSelect;
            // GetDefaultView returns the view WPF shares for this list instance, so any control
            // bound to Companies sees its filtering.
            if (CollectionViewSource.GetDefaultView(Companies) is CollectionView view)
            {
                view.SortDescriptions.Add(new SortDescription());
            }
        }

        public List<Company> SelectedCompanies { get; } = new List<Company>();

        public List<Company> Companies { get; }

        public bool MultiSelect { get; }

        public Company SelectedCompany { get; set; }

        private string textFilter;

        public string TextFilter 
        {
            get => textFilter;
            set
            {
                if(textFilter != value)
                {
                    textFilter = value;
                    // The filter predicate reads the textFilter field, so the field must be
                    // assigned before the filter is reapplied.
                    filterCompanies();
                }
            }
        }

        private void filterCompanies()
        {
            if (CollectionViewSource.GetDefaultView(Companies) is CollectionView view)
                view.Filter = new Predicate<object>(companyFilter);
        }

        private bool companyFilter(object obj)
        {
            if (!(obj is Company))
                return false;
            var company = obj as Company;
            // A blank filter keeps every company; otherwise the filter "ab" keeps a company whose
            // ToString gives "Abbott".
            return string.IsNullOrWhiteSpace(textFilter) ||
                company.ToString().ToLower().Contains(textFilter.ToLower());
        }

        public bool Validate()
        {
            if (SelectedCompany == null)
            {
                UserNotificationService.Instance.Notify(Strings.MessageSelectACompanyWarning,
                    MessageType.WARNING, false);
                return false;
            }
            return true;
        }
    }
}
