/*
 * Edits one company loaded by id, together with lookup lists and sub-dialogs for departments and
 * project assignments that share this view model's controller. The company and its details are
 * read together, and the dependent lists (main companies, employees) are computed anew on every
 * read, so they are re-announced whenever the company or the inactive filter changes. When
 * filtered IDs are given, next and previous first save through SaveChanges and then load the
 * neighbouring ID from that list. SaveChanges raises ItemSaved only when the controller reports
 * pending changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using CMS.Controllers;
using CMS.Controllers.Addresses;
using CMS.Model;
using CMS.Tools.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Addresses {
    /// <summary>
    /// Dialog view model for one company loaded by id, with its own controller for the session
    /// user: the company's data, its employees, departments and project assignments. Next and
    /// previous step through the filtered IDs given, saving the company shown first.
    /// </summary>
    public class CompanyViewModel : DBViewModelBase<CMSContext> {
        #region [Var's]
        /// <summary>
        /// Null when built with the id alone; both step commands then stay disabled.
        /// </summary>
        private readonly List<int> filteredItemIDs;
        private Company currentCompany;
        /// <summary>
        /// Starts false, so inactive employees stay hidden until the flag is set.
        /// </summary>
        private bool showInactiveEmployees;
        #endregion

        #region [Events]
        /// <summary>
        /// Carries the ID of the company whose changes were just written.
        /// </summary>
        public event EventHandler<ItemEventArgs<int>> ItemSaved;
        #endregion

        #region [Constructors]
        public CompanyViewModel(int id)
            : this(id, null) {
        }

        /// <summary>
        /// The controller is created here for the session user and handed to the base, which holds
        /// it as manager.
        /// </summary>
        public CompanyViewModel(int id, List<int> filteredItemIDs)
            : base(new AddressesController(UserSession.Instance.UserName)) {
            this.filteredItemIDs = filteredItemIDs;
            // Read once, so a change in the user's rights takes effect only in a new view model.
            CanEdit = manager.CanEdit();
            LoadCompany(id);
            // The department and project dialogs need both edit rights and a loaded company.
            EditDepartmentsCommand = new ActionCommand(param => EditDepartmentsCommandExecute(), param => CanEdit && CurrentCompany != null);
            EditCompanyProjectsCommand = new ActionCommand(param => EditCompanyProjectsCommandExecute(), param => CanEdit && CurrentCompany != null);
            GotoNextCommand = new ActionCommand(param => Goto(1), param => GotoNextCommandCanExecute);
            GotoPreviousCommand = new ActionCommand(param => Goto(-1), param => GotoPreviousCommandCanExecute);
        }
        #endregion

        #region [ViewModelProperties]
        /// <summary>
        /// Hides the base field with a typed view of the same object, so controller-specific calls
        /// need no cast at each use.
        /// </summary>
        private new AddressesController manager => (AddressesController)base.manager;

        public bool CanEdit { get; }

        public Company CurrentCompany {
            get {
                return currentCompany;
            }
            private set {
                currentCompany = value;
                OnPropertyChanged(() => CurrentCompany);
            }
        }

        /// <summary>
        /// Categories and Countries query the controller on each read and do not depend on the
        /// company shown.
        /// </summary>
        public List<CompanyCategory> Categories => manager.GetCompanyCategories();

        public List<Country> Countries => manager.GetCountries();

        /// <summary>
        /// The companies the company can belong to: all others.
        /// </summary>
        public List<Company> MainCompanies {
            get {
                var companies = manager.GetCompanies();
                // The company shown is taken out of the candidates, so it can't be picked as its
                // own main company.
                companies.Remove(CurrentCompany);
                return companies;
            }
        }

        /// <summary>
        /// The company's employees; the inactive ones only while ShowInactiveEmployees is set.
        /// </summary>
        public List<Employee> Employees => manager.GetEmployees(CurrentCompany, ShowInactiveEmployees);

        public bool ShowInactiveEmployees {
            get {
                return showInactiveEmployees;
            }
            set {
                if (showInactiveEmployees != value) {
                    showInactiveEmployees = value;
                    OnPropertyChanged(() => ShowInactiveEmployees);
                    // Employees is computed from this flag on each read, so the view is told to
                    // read it again.
                    OnPropertyChanged(() => Employees);
                }
            }
        }
        #endregion

        /// <summary>
        /// ItemSaved is raised only when something was written.
        /// </summary>
        public override void SaveChanges() {
            // With no pending changes nothing is written and no event fires; for example, stepping
            // through untouched companies raises no ItemSaved.
            if (manager.HasChanges()) {
                base.SaveChanges();
                ItemSaved?.Invoke(this, new ItemEventArgs<int>(CurrentCompany.ID));
            }
        }

        private void LoadCompany(int id) {
            var company = manager.GetCompany(id);
            // Details are loaded before the setter raises its change, so bindings that read the
            // new company already find them.
            manager.LoadCompanyDetails(new List<Company> { company });
            CurrentCompany = company;
        }

        #region [EditDepartmentsCommand]
        public ICommand EditDepartmentsCommand { get; }
        private void EditDepartmentsCommandExecute() {
            var vm = new EditDepartmentsViewModel(manager, CurrentCompany);
            ViewFactory.Instance.CreateView(vm, true).ShowDialog();
        }
        #endregion

        #region [EditCompanyProjectsCommand]
        public ICommand EditCompanyProjectsCommand { get; }
        private void EditCompanyProjectsCommandExecute() {
            var vm = new CompanyProjectsViewModel(manager, CurrentCompany);
            ViewFactory.Instance.CreateView(vm, true).ShowDialog();
        }
        #endregion

        #region [GotoNextCommand / GotoPreviousCommand]
        public ICommand GotoNextCommand { get; }
        public ICommand GotoPreviousCommand { get; }

        /// <summary>
        /// Saves the company shown, then shows the one before or after it in the filtered list.
        /// </summary>
        private void Goto(int step) {
            // Saving first writes the company still shown and raises ItemSaved with its ID before
            // LoadCompany replaces it.
            SaveChanges();
            // Example: IDs [5, 9, 12] with company 9 shown give index 1, so step +1 loads 12 and
            // step -1 loads 5.
            LoadCompany(filteredItemIDs[filteredItemIDs.IndexOf(CurrentCompany.ID) + step]);
            // Both lists depend on the company, but the CurrentCompany setter announces only
            // itself.
            OnPropertyChanged(() => MainCompanies);
            OnPropertyChanged(() => Employees);
        }
        /// <summary>
        /// With [5, 9, 12], next is enabled for 5 and 9 (index below 2) and previous for 9 and 12
        /// (index above 0).
        /// </summary>
        private bool GotoNextCommandCanExecute => filteredItemIDs != null && CurrentCompany != null && filteredItemIDs.IndexOf(CurrentCompany.ID) < filteredItemIDs.Count - 1;
        private bool GotoPreviousCommandCanExecute => filteredItemIDs != null && CurrentCompany != null && filteredItemIDs.IndexOf(CurrentCompany.ID) > 0;
        #endregion
    }
}
