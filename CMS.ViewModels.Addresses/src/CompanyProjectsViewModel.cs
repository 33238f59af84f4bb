using System.Collections.Generic;
using CMS.Controllers.Addresses;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Addresses {
    /// <summary>
    /// Dialog view model for the projects a company works on, with the company's category on each;
    /// the category is edited in place and saved with the company, through the controller given.
    /// </summary>
    public class CompanyProjectsViewModel : ViewModel {
        #region [Var's]
        private readonly AddressesController manager;
        private List<ProjectCompany> projectCompanies;
        private ProjectCompany currentProjectCompany;
        #endregion

        #region [Constructors]
        public CompanyProjectsViewModel(AddressesController manager, Company company) {
            this.manager = manager;
            CurrentCompany = company;
        }
        #endregion

        #region [ViewModelProperties]
        public Company CurrentCompany { get; }

        public List<ProjectCompany> ProjectCompanies => projectCompanies ??= manager.GetProjectCompanies(CurrentCompany);

        public List<CompanyCategory> Categories => manager.GetCompanyCategories();

        public ProjectCompany CurrentProjectCompany {
            get {
                return currentProjectCompany;
            }
            set {
                if (currentProjectCompany != value) {
                    currentProjectCompany = value;
                    OnPropertyChanged(() => CurrentProjectCompany);
                }
            }
        }
        #endregion
    }
}
