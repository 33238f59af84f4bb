/*
 * Builds the data for a company tree. From any company it follows the MainCompany links up to the
 * topmost company and exposes that root as the single entry of a list. Details are loaded through
 * the controller for the start company and for each ancestor on the way, one company per call,
 * before the root model is built from the controller and that root.
 */
using System.Collections.Generic;
using CMS.Controllers.Addresses;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Addresses {
    public class CompanyHierarchyViewModel : ViewModel {
        #region [Var's]
        /// <summary>
        /// Created on first read by the getter, so the constructor can add to it directly.
        /// </summary>
        private List<CompanyHierarchyModel> rootCompanyInHierarchy;
        private Company selectedCompany;
        #endregion

        #region [Constructors]
        public CompanyHierarchyViewModel(AddressesController manager, Company company) {
            manager.LoadCompanyDetails(new List<Company> { company });
            var currentCompany = company;
            // The loop ends at the first company whose MainCompany is null. For example, start C
            // with parent B whose parent is A: details load for C, B and A in that order, and A
            // becomes the root.
            while (currentCompany.MainCompany != null) {
                currentCompany = currentCompany.MainCompany;
                manager.LoadCompanyDetails(new List<Company> { currentCompany });
            }
            RootCompanyInHierarchy.Add(new CompanyHierarchyModel(manager, currentCompany));
        }
        #endregion

        #region [ViewModelProperties]
        /// <summary>
        /// Each instance fills this list with exactly one entry, the topmost company found in the
        /// constructor.
        /// </summary>
        public List<CompanyHierarchyModel> RootCompanyInHierarchy {
            get {
                if (rootCompanyInHierarchy == null) {
                    rootCompanyInHierarchy = new List<CompanyHierarchyModel>();
                }
                return rootCompanyInHierarchy;
            }
        }
        public Company SelectedCompany {
            get {
                return selectedCompany;
            }
            set {
                if (selectedCompany != value) {
                    selectedCompany = value;
                    OnPropertyChanged("SelectedCompany");
                }
            }
        }
        #endregion
    }
}
