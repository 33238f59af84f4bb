/*
 * Runs the addresses module: it keeps a lazily loaded list of companies and, for the current
 * company, its employees, all obtained through one AddressesController held in the base class's
 * manager field. Commands open modal dialogs for adding, editing, deleting, merging and searching.
 * They then write results back through the controller and update the bound collections in place.
 * Filtering works on the collection view returned by GetView for the companies: DoFilter installs
 * the Filter predicate, and SetFilters rebuilds the category, country, town and field option lists
 * from the companies still visible. The suspendFilter flag stops either step from starting another
 * while it runs. RefreshColumns and GetColumn split grid columns between the company grid and the
 * employee grid, and GetRibbonMainTabItems publishes the commands to the ribbon.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using CMS.Controllers;
using CMS.Controllers.Addresses;
using CMS.Controllers.Reports;
using CMS.Model;
using CMS.Tools.Collections;
using CMS.Tools.General;
using CMS.ViewModels.General;
using CMS.ViewModels.Reports;
using CMS.WPF.Controls;
using ES.Tools.Core.MVVM;
using ES.Tools.UI;
using RIBBON = CMS.ViewModels.Ribbon;

namespace CMS.ViewModels.Addresses
{
	/// <summary>
	/// The generic argument fixes the type of the inherited manager field, so every this.manager
	/// call below goes to an AddressesController; the constructor hands the base one created for
	/// the session user.
	/// </summary>
	public class AddressesViewModel : ModuleViewModelBase<AddressesController>
    {
        #region Members

        /// <summary>
        /// Null until the Companies getter first reads it; Refresh sets it back to null so the next
        /// read loads it again from the controller.
        /// </summary>
        private BulkObservableCollection<Company> companies;
        /// <summary>
        /// Set directly in the constructor and in Refresh, bypassing the setter; a change through
        /// the setter also drops the employee list.
        /// </summary>
        private Company currentCompany;
        /// <summary>
        /// Created on first read; holds the multi-selection used by delete, merge and print, while
        /// currentCompany is the single focused row.
        /// </summary>
        private ObservableCollection<Company> selectedCompanies;

        /// <summary>
        /// Loaded for currentCompany on the first read of Employees, and set back to null whenever
        /// the current company changes or a company is saved, so it is reloaded lazily.
        /// </summary>
        private BulkObservableCollection<Employee> employees;
        private Employee currentEmployee;
        private ObservableCollection<Employee> selectedEmployees;
        /// <summary>
        /// Read by InactiveEmployeeFilter; false hides employees whose Inactive flag is set.
        /// </summary>
        private bool showInactiveEmployees;
        /// <summary>
        /// These permission flags are asked from the controller once in the constructor and are not
        /// read again, even after Refresh swaps the controller.
        /// </summary>
        private readonly bool canEditCompanyCertificates;
        private readonly bool canPrint;
        private readonly bool canUserFileServer;
        #region Filter
        /// <summary>
        /// While true, DoFilter returns right after base.DoFilter, so clearing or rebuilding
        /// collections inside SetFilters and RemoveFilters cannot start a nested filter pass.
        /// </summary>
        private bool suspendFilter;
        private bool showFilterOptions;
        /// <summary>
        /// Free text matched against company name and fields; null or whitespace means no text
        /// restriction.
        /// </summary>
        private string textFilter;
        #endregion 
        
        #endregion Members

        #region Construktor
        public AddressesViewModel()
            : base(new AddressesController(UserSession.Instance.UserName))
        {
            this.CanEdit = this.manager.CanEdit();
            this.canEditCompanyCertificates = this.manager.CanEditCompanyCertificates();
            this.canPrint = this.manager.CanPrint();
            this.canUserFileServer = this.manager.CanUseFileServer();


            // Each command pairs an execute method with a can-execute property, and the
            // can-execute lambda reads that property on each query, so enabled states follow
            // IsBusy, the selection and the permission flags.
            this.AddCompanyCommand = new ActionCommand(param => this.AddCompanyCommandExecute(), param => this.AddCompanyCommandCanExecute);
            this.DeleteCompanyCommand = new ActionCommand(param => this.DeleteCompanyCommandExecute(), param => this.DeleteCompanyCommandCanExecute);
            this.EditCompanyCommand = new ActionCommand(param => this.EditCompanyCommandExecute(), param => this.EditCompanyCommandCanExecute);
            this.AddEmployeeCommand = new ActionCommand(param => this.AddEmployeeCommandExecute(), param => this.AddEmployeeCommandCanExecute);
            this.EditEmployeeCommand = new ActionCommand(param => this.EditEmployeeCommandExecute(), param => this.EditEmployeeCommandCanExecute);
            this.DeleteEmployeeCommand = new ActionCommand(param => this.DeleteEmployeeCommandExecute(), param => this.DeleteEmployeeCommandCanExecute);
            this.FindEmployeeCommand = new ActionCommand(param => this.FindEmployeeCommandExecute(), param => this.FindEmployeeCommandCanExecute);
            this.MergeCompaniesCommand = new ActionCommand(param => this.MergeCompaniesCommandExecute(), param => this.MergeCompaniesCommandCanExecute);
            this.EditCompanyCertificatesCommand = new ActionCommand(param => this.EditCompanyCertificatesCommandExecute(), param => this.EditCompanyCertificatesCommandCanExecute);
            this.ShowCompanyHierarchyCommand = new ActionCommand(param => this.ShowCompanyHierarchyCommandExecute(), param => this.ShowCompanyHierarchyCommandCanExecute);
            this.EditCompanyAttachmentsCommand = new ActionCommand(param => this.EditCompanyAttachmentsCommandExecute(), param => this.EditCompanyAttachmentsCommandCanExecute);
            this.PrintCommand = new ActionCommand(param => this.PrintCommandExecute(), param => this.PrintCommandCanExecute);
            this.RefreshCommand = new ActionCommand(param => this.RefreshCommandExecute(), param => this.RefreshCommandCanExecute);

            #region Filter
			//allocate filter collections
			this.FilterCategories = new ObservableCollection<CompanyCategory>();
            (this.FilterCategories.GetView()).SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
            // Only the Selected lists get the change handler, so ticking or unticking an option
            // re-runs the filter, while SetFilters can rebuild the option lists without triggering
            // one.
            this.SelectedFilterCategories = new ObservableCollection<CompanyCategory>();
            this.SelectedFilterCategories.CollectionChanged += this.SelectedFilter_CollectionChanged; 
            this.FilterCountries = new ObservableCollection<Country>();
            (this.FilterCountries.GetView()).SortDescriptions.Add(new SortDescription("Order", ListSortDirection.Ascending));
            this.SelectedFilterCountries = new ObservableCollection<Country>();
            this.SelectedFilterCountries.CollectionChanged += this.SelectedFilter_CollectionChanged;
            this.FilterTowns = new ObservableCollection<string>();
            (this.FilterTowns.GetView()).SortDescriptions.Add(new SortDescription());
            this.SelectedFilterTowns = new ObservableCollection<string>();
            this.SelectedFilterTowns.CollectionChanged += this.SelectedFilter_CollectionChanged;
            this.FilterFields = new ObservableCollection<string>();
            (this.FilterFields.GetView()).SortDescriptions.Add(new SortDescription());
            this.SelectedFilterFields = new ObservableCollection<string>();
            this.SelectedFilterFields.CollectionChanged += this.SelectedFilter_CollectionChanged;
			#endregion
			
			// Assigned to the field, not the property, so no change notification is raised here;
			// Employees is still null and loads for this company on its first read.
			this.currentCompany = this.manager.GetMyCompany();
        }

        #endregion Construktor
        #region Properties
        /// <summary>
        /// Gets whether the user can edit.
        /// </summary>

        public Boolean CanEdit { get; private set; }

        /// <summary>
        /// Runs the first filter pass once the UI exists; before that,
        /// SelectedFilter_CollectionChanged ignores changes, so no filter is applied during
        /// construction.
        /// </summary>
        protected override void OnUIInitialized()
        {
            this.DoFilter();
        }

        /// <summary>
        /// Get or sets whether the options are shown.
        /// </summary>
        public bool ShowFilterOptions
        {
            get
            {
                return this.showFilterOptions;
            }
            set
            {
                if (this.showFilterOptions != value)
                {
                    this.showFilterOptions = value;
                    this.OnPropertyChanged("ShowFilterOptions");
                }
            }
        }

        public BulkObservableCollection<Company> Companies
        {
            get
            {
                if (this.companies == null)
                {
                    this.companies = new BulkObservableCollection<Company>();
                    // The first read loads every company from the controller in a single AddRange;
                    // later reads return the same instance until Refresh clears the field.
                    this.companies.AddRange(this.manager.GetCompanies());
                }
                return this.companies;
            }
        }

        public Company CurrentCompany
        {
            get
            {
                return this.currentCompany;
            }
            set
            {
                if (this.currentCompany != value)
                {
                    this.currentCompany = value;
                    this.OnPropertyChanged(() => this.CurrentCompany);
                    // Dropping the list and raising Employees makes bound views read the getter
                    // again, which then loads the employees of the new company.
                    this.employees = null;
                    this.OnPropertyChanged(() => this.Employees); // Refresh employee list
                }
            }
        }

        public ObservableCollection<Company> SelectedCompanies
        {
            get
            {
                if (this.selectedCompanies == null)
                {
                    this.selectedCompanies = new ObservableCollection<Company>();
                }
                return this.selectedCompanies;
            }
        }

        public BulkObservableCollection<Employee> Employees
        {
            get
            {
                if (this.employees == null)
                {
                    this.employees = new BulkObservableCollection<Employee>();
                    // The list is filled from the controller for whatever company is current at
                    // the moment of this first read, with true passed as the second argument.
                    this.employees.AddRange(this.manager.GetEmployees(this.CurrentCompany, true));
                }
                CollectionView employeeView = this.employees.GetView();
                if (employeeView != null)
                {
                    // The inactive filter is attached only if the view has none yet, so a freshly
                    // loaded list gets it while an existing view keeps the filter it already has.
                    if (employeeView.Filter == null)
                        employeeView.Filter = this.InactiveEmployeeFilter;
                }
                return this.employees;
            }
        }

        public ObservableCollection<Employee> SelectedEmployees
        {
            get
            {
                if (this.selectedEmployees == null)
                {
                    this.selectedEmployees = new ObservableCollection<Employee>();
                }
                return this.selectedEmployees;
            }
        }

        public Employee CurrentEmployee
        {
            get
            {
                return this.currentEmployee;
            }
            set
            {
                if (this.currentEmployee != value)
                {
                    this.currentEmployee = value;
                    this.OnPropertyChanged(() => this.CurrentEmployee);
                }
            }
        }

        /// <summary>
        /// Gets the category dropdown items.
        /// </summary>
        public List<CompanyCategory> Categories
        {
            get
            {
                // Not cached here: each read calls the controller again and returns its list.
                return this.manager.GetCompanyCategories();
            }
        }

        /// <summary>
        /// Gets the countries dropdown.
        /// </summary>
        public List<Country> Countries
        {
            // Like Categories, each read calls the controller.
            get { return this.manager.GetCountries(); }
        }

        /// <summary>
        /// Gets the module.
        /// </summary>
        public override ModuleType Module
        {
            // Identifies this module to the base class and to the reports view model opened by
            // Print.
            get { return ModuleType.Addresses; }
        }


        #endregion

        #region Commands
        public ICommand RefreshCommand { get; private set; }

        private void RefreshCommandExecute()
        {
            // Filters are removed first so the reloaded list starts unfiltered; then a new
            // controller for the session user replaces the old one through SetManager.
            this.RemoveFilters();
            this.SetManager(new AddressesController(UserSession.Instance.UserName));
            // Only the ID survives the reload, because the company objects are loaded anew by the
            // new controller; for example, with company 42 selected, 42 is looked up again in the
            // new list.
            Int32? currentCompanyId = null;
            if (this.currentCompany != null)
                currentCompanyId = this.currentCompany.ID;
            // The fields are cleared directly so no change events fire for the interim null
            // values; raising Companies afterwards makes the getter reload the list.
            this.currentCompany = null;
            this.currentEmployee = null;
            this.companies = null;
            this.employees = null;
            base.OnPropertyChanged(() => this.Companies);
            this.DoFilter();
            // Reselection goes through the property: since the field is now null, the setter sees
            // a change, notifies and reloads Employees. If company 42 no longer exists,
            // CurrentCompany stays null.
            if (currentCompanyId.HasValue && this.Companies.Any(x => x.ID == currentCompanyId))
            {
                this.CurrentCompany = this.Companies.FirstOrDefault(x => x.ID == currentCompanyId.Value);
            }
        }

        private bool RefreshCommandCanExecute
        {
            get
            {
                // Refresh is blocked only while busy and needs no edit rights.
                return !this.IsBusy;
            }
        }

        public ICommand AddCompanyCommand { get; private set; }

        private void AddCompanyCommandExecute()
        {
            // The company is created and saved before the dialog opens because CompanyViewModel is
            // built from its ID; cancelling therefore has to delete it again.
            Company company = this.manager.AddCompany();
            this.manager.SaveChanges();
            using (CompanyViewModel viewModel = new CompanyViewModel(company.ID))
            {
                if (ViewFactory.Instance.CreateView(viewModel).ShowDialog() == true)
                {
                    viewModel.SaveChanges();
                    // The dialog saves through its own view model, so RefreshCompany reloads the
                    // entity in this controller to pick up those values before the address check
                    // below.
                    this.manager.RefreshCompany(company);
                    // An empty first address line is filled with the company name and saved.
                    if (String.IsNullOrWhiteSpace(company.Address1))
                    {
                        company.Address1 = company.Name;
                        this.manager.SaveChanges();
                    }
                    // Details are loaded for the new company only, then it is added in place;
                    // SetFilters adds its category, country, town and fields to the option lists
                    // of each dimension that has no selection.
                    this.manager.LoadCompanyDetails(new List<Company>() { company });
                    this.Companies.Add(company);
                    this.SetFilters();
                    this.CurrentCompany = company;
                }
                else
                {
                    // On cancel, AdminDeleteCompany removes the placeholder created above; unlike
                    // DeleteCompany, no reason is asked.
                    this.manager.AdminDeleteCompany(company);
                    this.manager.SaveChanges();
                }
            }
        }

        private bool AddCompanyCommandCanExecute
        {
            get
            {
                // Adding needs edit rights but no current company.
                return this.CanEdit && !this.IsBusy;
            }
        }

        /// <summary>
        /// Gets the command that deletes the <see cref="Company"/>.
		/// Let the user enter a reason for deletion!
		/// </summary>
        public ICommand DeleteCompanyCommand { get; private set; }

        private void DeleteCompanyCommandExecute()
        {
            // The reason typed into this dialog is passed to every deletion below; cancelling the
            // dialog deletes nothing.
            GetTextViewModel viewModel = new GetTextViewModel(ResX.CMS.MessageReasonForDeletion, ResX.CMS.Confirmation, null);
            if (ViewFactory.Instance.CreateView(viewModel).ShowDialog() == true)
            {
                // The loop walks a copy, so it stays valid if SelectedCompanies changes as rows
                // leave Companies; each company is saved on its own, so a failure midway leaves
                // the earlier deletions saved.
                foreach (Company company in this.SelectedCompanies.ToList())
                {
                    this.manager.DeleteCompany(company, viewModel.Text);
                    this.manager.SaveChanges();
                    this.Companies.Remove(company);
                }
                // Options are rebuilt once after all removals, so values used only by deleted
                // companies can drop out of dimensions that have no selection.
                this.SetFilters();
            }
        }

        private bool DeleteCompanyCommandCanExecute
        {
            get
            {
                return this.CanEdit && this.SelectedCompanies.Count > 0 && !this.IsBusy;
            }
        }

        public ICommand EditCompanyCommand { get; private set; }

        private void EditCompanyCommandExecute()
        {
            CollectionView view = this.Companies.GetView();
            // The snapshot holds only the companies that pass the current filter, in view order;
            // their IDs go to the dialog along with the ID of the current company.
            List<Company> allCompanies = view.Cast<Company>().ToList();
            using (CompanyViewModel vm = new CompanyViewModel(this.CurrentCompany.ID, allCompanies.ConvertAll<int>(x => x.ID)))
            {
                vm.ShowInactiveEmployees = this.ShowInactiveEmployees;
                // The dialog can report saves while still open; this handler finds the saved
                // company by the ID in e.Item, reloads it and its details, and clears the employee
                // list so it is loaded again.
                vm.ItemSaved += (sender, e) =>
                {
                    // Update employee collection
                    DispatcherWrapper.Default.InvokeIfRequired(() =>
                    {
                        // Marshalled through InvokeIfRequired so the bound data is touched on the
                        // dispatcher thread; an ID not found in Companies is ignored.
                        Company c = this.Companies.FirstOrDefault(x => x.ID == e.Item);
                        if (c != null)
                        {
                            this.manager.RefreshCompany(c);
                            this.manager.LoadCompanyDetails(new List<Company>() { c });
                            this.employees = null;
                            this.OnPropertyChanged("Employees");
                        }
                    }, DispatcherPriority.Normal);
                };
                // OK saves and any other result reverts the dialog's pending changes; either way
                // the list and filters are refreshed afterwards.
                if (ViewFactory.Instance.CreateView(vm).ShowDialog() == true)
                {
                    vm.SaveChanges();
                }
                else
                {
                    vm.RevertChanges();
                }
                // Refresh re-applies filter and sort to the edited values, so an edited company
                // can move in the view or disappear from it.
                view.Refresh();
                this.SetFilters(); //set filter in case a new value was entered.
                this.OnPropertyChanged(() => this.Employees); // Refresh employee list
                // The inactive-employee toggle chosen in the dialog is carried back, which
                // refilters the employee view if it changed.
                this.ShowInactiveEmployees = vm.ShowInactiveEmployees;
            }
        }

        private bool EditCompanyCommandCanExecute
        {
            get
            {
                return this.CurrentCompany != null && !this.IsBusy;
            }
        }

        public ICommand AddEmployeeCommand { get; private set; }

        private void AddEmployeeCommandExecute()
        {
            // Same pattern as adding a company: the employee is created under the current company
            // and saved first so the dialog can load it by ID, and a cancel removes it through
            // AdminDeleteEmployee.
            Employee employee = this.manager.AddEmployee(this.CurrentCompany);
            this.manager.SaveChanges();
            using (EmployeeViewModel viewModel = new EmployeeViewModel(employee.ID))
            {
                if (ViewFactory.Instance.CreateView(viewModel).ShowDialog() == true)
                {
                    viewModel.SaveChanges();
                    // RefreshEmployee reloads the values saved by the dialog before the employee
                    // is added to the list and selected.
                    this.manager.RefreshEmployee(employee);
                    this.Employees.Add(employee);
                    this.CurrentEmployee = employee;
                }
                else
                {
                    this.manager.AdminDeleteEmployee(employee);
                    this.manager.SaveChanges();
                }
            }
        }

        private bool AddEmployeeCommandCanExecute
        {
            get
            {
                // Needs edit rights and a current company, since the new employee is created under
                // it.
                return this.CanEdit && this.CurrentCompany != null && !this.IsBusy;
            }
        }

        public ICommand EditEmployeeCommand { get; private set; }

        private void EditEmployeeCommandExecute()
        {
            using (EmployeeViewModel viewModel = new EmployeeViewModel(this.CurrentEmployee.ID))
            {
                if (ViewFactory.Instance.CreateView(viewModel).ShowDialog() == true)
                {
                    viewModel.SaveChanges();
                    // Only the focused employee is edited; after OK the controller's copy is
                    // refreshed so the grid shows the saved values.
                    this.manager.RefreshEmployee(this.CurrentEmployee);
                }
                else
                {
                    viewModel.RevertChanges();
                }
            }
        }

        private bool EditEmployeeCommandCanExecute
        {
            get
            {
                return this.CanEdit && this.CurrentEmployee != null && !this.IsBusy;
            }
        }
        /// <summary>
        /// Gets the command that deletes the <see cref="Employee"/>.
		/// Let the user enter a reason for deletion!
		/// </summary>
        public ICommand DeleteEmployeeCommand { get; private set; }

        private void DeleteEmployeeCommandExecute()
        {
            GetTextViewModel viewModel = new GetTextViewModel(ResX.CMS.MessageReasonForDeletion, ResX.CMS.Confirmation, null);
            if (ViewFactory.Instance.CreateView(viewModel).ShowDialog() == true)
            {
                // Works like company deletion: one reason for all, a copy of the selection and a
                // save per employee. Employees feed no filter options, so no SetFilters follows.
                foreach (Employee employee in this.SelectedEmployees.ToList())
                {
                    this.manager.DeleteEmployee(employee, viewModel.Text);
                    this.manager.SaveChanges();
                    this.Employees.Remove(employee);
                }
            }
        }

        private bool DeleteEmployeeCommandCanExecute
        {
            get
            {
                return this.CanEdit && this.SelectedEmployees.Count > 0 && !this.IsBusy;
            }
        }

        public ICommand FindEmployeeCommand { get; private set; }

        private void FindEmployeeCommandExecute()
        {
            // Cleared through the field, so no notification is raised before the search.
            this.currentEmployee = null;
            FindEmployeeViewModel viewModel = new FindEmployeeViewModel(this.manager);
            if (ViewFactory.Instance.CreateView(viewModel).ShowDialog() == true)
            {
                // Filters are removed so the company of the found employee is visible whatever
                // filter was set.
                this.RemoveFilters();
                Employee newEmployee = viewModel.CurrentEmployee;
                if (newEmployee != null)
                {
                    // Company first: the setter reloads Employees for that company, so the
                    // employee is then selected in the new list.
                    this.CurrentCompany = newEmployee.Company;
                }
                this.CurrentEmployee = newEmployee;
            }
        }
        private bool FindEmployeeCommandCanExecute
        {
            get
            {
                return !this.IsBusy;
            }
        }

        /// <summary>
        /// Gets the command that merges company addresses.
        /// </summary>
        public ICommand MergeCompaniesCommand { get; private set; }

        private void MergeCompaniesCommandExecute()
        {
            // The index access relies on MergeCompaniesCommandCanExecute allowing exactly two
            // selected companies.
            Company company1 = this.SelectedCompanies[0];
            Company company2 = this.SelectedCompanies[1];
            MergeCompaniesViewModel viewModel = new MergeCompaniesViewModel(company1, company2);
            if (ViewFactory.Instance.CreateView(viewModel).ShowDialog() == true)
            {
                // The company chosen as priority is passed first and kept; the other is removed
                // from the selection and the list. For example, choosing company2 calls
                // MergeCompanies(company2, company1) and drops company1.
                if (viewModel.PriorityCompany == company1)
                {
                    this.manager.MergeCompanies(company1, company2);
                    this.SelectedCompanies.Remove(company2);
                    this.Companies.Remove(company2);
                }
                else
                {
                    this.manager.MergeCompanies(company2, company1);
                    this.SelectedCompanies.Remove(company1);
                    this.Companies.Remove(company1);
                }
                this.SetFilters();
            }
        }

        private bool MergeCompaniesCommandCanExecute
        {
            get
            {
                // Exactly two companies, matching the two indexes read in the execute method.
                return this.CanEdit && this.SelectedCompanies.Count == 2 && !this.IsBusy;
            }
        }

        /// <summary>
        /// Gets the command that edits the certificates of a company.
        /// </summary>
        public ICommand EditCompanyCertificatesCommand { get; private set; }

        private void EditCompanyCertificatesCommandExecute()
        {
            // Opens the certificate dialog with the shared controller and the current company;
            // nothing here depends on the dialog's result.
            var vm = new CompanyCertificatesViewModel(this.manager, this.CurrentCompany);
            var diaRes = ViewFactory.Instance.CreateView(vm).ShowDialog();
        }

        private bool EditCompanyCertificatesCommandCanExecute
        {
            get
            {
                // Needs both the file-server right and the certificate right, plus a current
                // company.
                return this.canUserFileServer && this.canEditCompanyCertificates && this.CurrentCompany != null && !this.IsBusy;
            }
        }

        public ICommand ShowCompanyHierarchyCommand { get; private set; }

        private void ShowCompanyHierarchyCommandExecute()
        {
            var vm = new CompanyHierarchyViewModel(this.manager, this.CurrentCompany);
            var diaRes = ViewFactory.Instance.CreateView(vm).ShowDialog();
            // Only an OK with a chosen company moves the selection, which through the setter also
            // reloads the employees.
            if (diaRes == true && vm.SelectedCompany != null)
            {
                this.CurrentCompany = vm.SelectedCompany;
            }
        }

        private bool ShowCompanyHierarchyCommandCanExecute
        {
            get
            {
                return this.CurrentCompany != null && !this.IsBusy;
            }
        }

        /// <summary>
        /// Gets the command that edits the attachments of a company.
        /// </summary>
        public ICommand EditCompanyAttachmentsCommand { get; private set; }

        private void EditCompanyAttachmentsCommandExecute()
        {
            // The attachment dialog shares this controller; SaveChanges is called whatever the
            // dialog returns, and the view model is disposed afterwards.
            using (var vm = new AttachmentsViewModel<Company, CompanyAttachment>(this.CurrentCompany, base.manager))
            {
                var diaRes = ViewFactory.Instance.CreateView(vm).ShowDialog();
                vm.SaveChanges();
            }
        }

        private bool EditCompanyAttachmentsCommandCanExecute
        {
            get
            {
                // Needs file-server access but no edit rights.
                return this.canUserFileServer && this.CurrentCompany != null && !this.IsBusy;
            }
        }

        #endregion Commands

        #region Filter
        public string TextFilter
        {
            get
            {
                return this.textFilter;
            }
            set
            {
                if (this.textFilter != value)
                {
                    this.textFilter = value;
                    this.OnPropertyChanged(() => this.TextFilter);
                    // Each change of text calls RequestFilter rather than DoFilter directly;
                    // setting the same text again does nothing.
                    this.RequestFilter();
                }
            }
        }

        /// <summary>
        /// Each Filter list holds the options offered for one dimension and is rebuilt by
        /// SetFilters; the matching Selected list holds what the user ticked and is read by the
        /// Filter predicate.
        /// </summary>
        public ObservableCollection<CompanyCategory> FilterCategories { get; private set; }

        public ObservableCollection<CompanyCategory> SelectedFilterCategories { get; private set; }

        public ObservableCollection<Country> FilterCountries { get; private set; }

        public ObservableCollection<Country> SelectedFilterCountries { get; private set; }

        public ObservableCollection<string> FilterTowns { get; private set; }

        public ObservableCollection<string> SelectedFilterTowns { get; private set; }

        public ObservableCollection<string> FilterFields { get; private set; }

        public ObservableCollection<string> SelectedFilterFields { get; private set; }

        private void SelectedFilter_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Fires for every add, remove or clear in any Selected list; before the UI is
            // initialized it does nothing, leaving the first pass to OnUIInitialized.
            if (this.IsUIInitialized)
            {
                this.DoFilter();
            }
        }

        /// <summary>
        /// Determines to set the required filters.
        /// </summary>
        public override void SetFilters()
        {
            // Set so that any DoFilter reached while the option lists change returns early; it is
            // cleared again at the end.
            this.suspendFilter = true;
			//Clear filter that may no longer apply
			if(this.SelectedFilterCategories.Count == 0)
            {
                // A dimension with a selection keeps its old options, so the user can still see
                // and untick them; only dimensions without a selection are cleared and rebuilt.
                this.FilterCategories.Clear();
            }

            if(this.SelectedFilterCountries.Count == 0)
            {
                this.FilterCountries.Clear();
            }

            if (this.SelectedFilterTowns.Count == 0)
            {
                this.FilterTowns.Clear();
            }

            if (this.SelectedFilterFields.Count == 0)
            {
                this.FilterFields.Clear();
            }

            CollectionView view = this.Companies.GetView();
            if (view != null)
            {
                // Options come from the companies visible in the view, so they narrow to what the
                // other filters leave; for example, with country X ticked, the towns list holds
                // only towns of companies in X.
                foreach (var item in view.Cast<Company>().ToList())
                {
                    if (this.SelectedFilterCategories.Count == 0 && item.Category != null && !this.FilterCategories.Contains(item.Category))
                    {
                        this.FilterCategories.Add(item.Category);
                    }

                    if (this.SelectedFilterCountries.Count == 0 && item.Country != null && !this.FilterCountries.Contains(item.Country))
                    {
                        this.FilterCountries.Add(item.Country);
                    }

                    if (this.SelectedFilterTowns.Count == 0 && !String.IsNullOrEmpty(item.Town) && !this.FilterTowns.Contains(item.Town))
                    {
                        this.FilterTowns.Add(item.Town);
                    }

                    if (this.SelectedFilterFields.Count == 0 && !String.IsNullOrEmpty(item.Fields))
                    {
                        // Fields is split on comma, semicolon and Environment.NewLine and each
                        // part trimmed; for example "Steel; Wood" followed by a newline and
                        // "Glass" gives Steel, Wood and Glass, each added once.
                        foreach (var field in item.Fields.Split(new String[] { ",", ";", Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            var fieldTrimmed = field.Trim();
                            // Contains on strings is case-sensitive, so "wood" and "Wood" become
                            // separate options.
                            if (!String.IsNullOrWhiteSpace(fieldTrimmed) && !this.FilterFields.Contains(fieldTrimmed))
                            {
                                this.FilterFields.Add(fieldTrimmed);
                            }
                        }
                        
                    }
                }
            }
            this.suspendFilter = false;
        }

        /// <summary>
        /// Remove filters.
        /// </summary>
        public override void RemoveFilters()
        {
            // Suspending first means each Clear below, though it fires
            // SelectedFilter_CollectionChanged, does not filter; one DoFilter runs at the end with
            // every filter empty.
            this.suspendFilter = true;
            this.SelectedFilterCategories.Clear();
            this.SelectedFilterCountries.Clear();
            this.SelectedFilterTowns.Clear();
            this.SelectedFilterFields.Clear();
            this.TextFilter = null; // Do not do a DoFilter call when setting the TextFilter.
            this.suspendFilter = false;
            this.DoFilter();
        }

        /// <summary>
        /// Filters the collection of objects.
        /// </summary>
        protected override void DoFilter()
        {
            // base.DoFilter always runs, even when this override then returns early because of
            // suspendFilter.
            base.DoFilter();
            if (this.suspendFilter)
            {
                return;
            }
            // The flag is held while the view's Filter is set and released before SetFilters,
            // which sets and clears it again itself.
            this.suspendFilter = true;
            CollectionView view = this.Companies.GetView();
            if (view != null)
            {
                // Assigning the predicate makes the view evaluate it for every company and hide
                // the rows it rejects.
                view.Filter = this.Filter;
                this.OnPropertyChanged(() => this.Companies);
            }
            this.suspendFilter = false;
            // Option lists are rebuilt after each pass from the companies now visible.
            this.SetFilters();

        }
        /// <summary>
        /// Determines whether the filter is good to the item.
        /// </summary>
        /// <param name="obj">The item.</param>
        /// <returns><c>true</c> if the filter is good to the item; otherwise <c>false</c>.</returns>
        private bool Filter(object obj)
        {
            // Anything that is not a Company is rejected, and so is any company marked Deleted.
            if (!(obj is Company))
            {
                return false;
            }
            Company item = obj as Company;
            if (item.Deleted)
            {
                return false;
            }

			// The text is lowered for each item and passed with Name and Fields to CompareText; a
			// company passes the text test if either of the two matches.
			string textFilterLowered = null;
            if (this.textFilter != null)
            {
                textFilterLowered = this.textFilter.ToLower();
            }

            if (!String.IsNullOrWhiteSpace(textFilterLowered) && !this.CompareText(item.Name, textFilterLowered) && !this.CompareText(item.Fields, textFilterLowered))
            {
                return false;
            }

			// Every dimension with ticks must match: within one dimension any ticked value is
			// enough, across dimensions all must hold. For example, categories A and B with
			// country X keep companies of category A or B that lie in X.
			if (this.SelectedFilterCategories.Count > 0 && !this.SelectedFilterCategories.Contains(item.Category))
			{
				return false;
			}

            if (this.SelectedFilterCountries.Count > 0 && !this.SelectedFilterCountries.Contains(item.Country))
            {
                return false;
            }

            if (this.SelectedFilterTowns.Count > 0 && !this.SelectedFilterTowns.Contains(item.Town))
            {
                return false;
            }

            if (this.SelectedFilterFields.Count > 0)
            {
                // A company passes if its Fields text contains any ticked field as a substring, so
                // a ticked Wood also matches Fields of Woodwork; null Fields never passes.
                if (item.Fields == null || !this.SelectedFilterFields.Any(x => item.Fields.Contains(x)))
                {
                    return false;
                }
            }
            return true;
        }

        public bool ShowInactiveEmployees
        {
            get
            {
                return this.showInactiveEmployees;
            }
            set
            {
                if (this.showInactiveEmployees != value)
                {
                    this.showInactiveEmployees = value;
                    this.OnPropertyChanged(() => this.ShowInactiveEmployees);
                    // Assigning the filter again makes the view re-evaluate every employee with
                    // the new flag; reading Employees here loads the list if it was null.
                    CollectionView view = this.Employees.GetView();
                    if (view != null)
                    {
                        view.Filter = this.InactiveEmployeeFilter;
                        this.OnPropertyChanged(() => this.Employees);
                    }
                }
            }
        }

        /// <summary>
        /// Non-employees are hidden; with the flag on every employee passes, otherwise only those
        /// not marked Inactive.
        /// </summary>
        private bool InactiveEmployeeFilter(object obj)
        {
            if (!(obj is Employee))
            {
                return false;
            }
            if (this.ShowInactiveEmployees)
            {
                return true;
            }
            return !(obj as Employee).Inactive;
        }
        #endregion
        #region DataModel

        /// <summary>
        /// Gets the columns displayed in the datagrid.
        /// </summary>
        public ObservableCollection<DataGridColumn> EmployeeColumns { get; private set; } = new ObservableCollection<DataGridColumn>();
        public ObservableCollection<DataGridColumn> CompanyColumns { get; private set; } = new ObservableCollection<DataGridColumn>();

        protected override void RefreshColumns()
        {
            // Both grid lists are emptied before base.RefreshColumns runs and are then refilled
            // from Columns in display order.
            this.EmployeeColumns.Clear();
            this.CompanyColumns.Clear();
            base.RefreshColumns();
            // Columns are split by the prefix of their tag, in display order: those with an
            // "Employee" prefix go to the employee grid, all others to the company grid.
            foreach (var column in this.Columns.OrderBy(x => x.DisplayIndex))
            {
                ITaggableDataGridColumn taggableColumn = column as ITaggableDataGridColumn;
                // Columns that do not implement ITaggableDataGridColumn go to neither grid.
                if (taggableColumn != null)
                {
                    if (taggableColumn.Tag.ToString().StartsWith("Employee"))
                    {
                        this.EmployeeColumns.Add(column);
                    }
                    else if (!this.CompanyColumns.Contains(column))
                    {
                        // The Contains check keeps a column from being listed twice in the company
                        // grid.
                        this.CompanyColumns.Add(column);
                    }
                }
            }
        }

        protected override DataGridBoundColumn GetColumn(ColumnType columnType)
        {
            // Maps each column type to a text column bound to a property of the row item; company
            // and employee types can share a path such as ID or Name because each grid shows its
            // own item type. Any type not listed returns null.
            DataGridBoundColumn column = null;
            switch (columnType)
            {
                case ColumnType.CompanyId:
                    column = new DataGridTextColumnEx() { Binding = new Binding("ID") };
                    break;
                case ColumnType.CompanyName:
                    column = new DataGridTextColumnEx() { Binding = new Binding("Name") };
                    break;
                case ColumnType.Country:
                    column = new DataGridTextColumnEx() { Binding = new Binding("Country") };
                    break;
                case ColumnType.City:
                    column = new DataGridTextColumnEx() { Binding = new Binding("Town") };
                    break;
                case ColumnType.Phone:
                    column = new DataGridTextColumnEx() { Binding = new Binding("Phone") };
                    break;
                case ColumnType.Fax:
                    column = new DataGridTextColumnEx() { Binding = new Binding("Fax") };
                    break;
                case ColumnType.Email:
                    column = new DataGridTextColumnEx() { Binding = new Binding("Email") };
                    break;
                case ColumnType.Category:
                    column = new DataGridTextColumnEx() { Binding = new Binding("Category") };
                    break;
                case ColumnType.ModifiedOn:
                    // StringFormat "d" shows ModifiedOn as a short date without the time.
                    column = new DataGridTextColumnEx() { Binding = new Binding("ModifiedOn") { StringFormat = "d" } };
                    break;
                case ColumnType.EmployeeId:
                    column = new DataGridTextColumnEx() { Binding = new Binding("ID") };
                    break;
                case ColumnType.EmployeeName:
                    column = new DataGridTextColumnEx() { Binding = new Binding("Name") };
                    break;
                case ColumnType.EmployeePhone:
                    column = new DataGridTextColumnEx() { Binding = new Binding("Phone") };
                    break;
                case ColumnType.EmployeeMobile:
                    column = new DataGridTextColumnEx() { Binding = new Binding("Mobile") };
                    break;
                case ColumnType.EmployeeFax:
                    column = new DataGridTextColumnEx() { Binding = new Binding("Fax") };
                    break;
                case ColumnType.EmployeeEmail:
                    column = new DataGridTextColumnEx() { Binding = new Binding("Email") };
                    break;
                case ColumnType.EmployeeDepartment:
                    column = new DataGridTextColumnEx() { Binding = new Binding("Department") };
                    break;
                case ColumnType.EmployeePosition:
                    column = new DataGridTextColumnEx() { Binding = new Binding("Position") };
                    break;
                case ColumnType.EmployeeModifiedOn:
                    column = new DataGridTextColumnEx() { Binding = new Binding("ModifiedOn") { StringFormat = "d" } };
                    break;
            }
            return column;
        }
        #endregion DataModel
        #region Method

        public ICommand PrintCommand { get; private set; }

        private void PrintCommandExecute()
        {
            List<Company> companies = null;
            // Printing uses the selected companies if any are selected, otherwise all companies
            // visible in the filtered view; if the view is null the list stays null.
            if (this.SelectedCompanies != null && this.SelectedCompanies.Count > 0)
            {
                companies = new List<Company>(this.SelectedCompanies);
			}
			else
            {
                CollectionView view = this.Companies.GetView();
                if(view != null)
                {
                    companies = view.Cast<Company>().ToList();
                }
            }
            // The report controller gets the shared controller, the current company and that list;
            // the reports view model is disposed once the dialog closes.
            using (var reportVm = new ReportsViewModel(this.Module, new AddressesReportController(this.manager, this.CurrentCompany, companies)))
            {
                // Progress events of the report are forwarded to the base progress methods, with
                // the progress value converted to an integer for OnProgress.
                reportVm.StartProgress += (sender, args) => 
                {
                    base.OnProgressStart();
                };

                reportVm.EndProgress += (sender, args) => 
                {
                    base.OnProgressEnd();
                };

                reportVm.Progress += (sender, args) => 
                { 
                    base.OnProgress(Convert.ToInt32(args.Progress));
                };

                ViewFactory.Instance.CreateView(reportVm).ShowDialog();
            }
        }

        private bool PrintCommandCanExecute
        {
            get
            {
                // Reading Companies here loads the list if it is not loaded yet; printing needs
                // the print right and at least one company, whatever the filter and without
                // checking IsBusy.
                return this.canPrint && this.Companies != null && this.Companies.Count > 0; 
            }
        }

        

        public override IList<RIBBON.GroupDefinition> GetRibbonMainTabItems()
        {
            // Five ribbon groups are built: company, employee, data, print and filter actions;
            // each button takes its enabled state from its command.
            List<RIBBON.GroupDefinition> ribbonItems = new List<RIBBON.GroupDefinition>();
            ribbonItems.Add(new RIBBON.GroupDefinition(
                ResX.CMS.Companies,
                "Addresses",
                new RIBBON.RibbonItem[]
                {
                    new RIBBON.ButtonDefinition(ResX.CMS.Add, this.AddCompanyCommand, "Add", RIBBON.RibbonItemSize.Default, new RIBBON.TooltipDefinition(ResX.CMS.AddCompany, ResX.CMS.AddCompanyTooltip)),
                    new RIBBON.ButtonDefinition(ResX.CMS.Remove, this.DeleteCompanyCommand, "Delete", RIBBON.RibbonItemSize.Default, new RIBBON.TooltipDefinition(ResX.CMS.RemoveCompany, ResX.CMS.RemoveCompanyTooltip)),
                    new RIBBON.ButtonDefinition(ResX.CMS.Edit, this.EditCompanyCommand, "Edit", RIBBON.RibbonItemSize.Default, new RIBBON.TooltipDefinition(ResX.CMS.EditCompany, ResX.CMS.EditCompanyTooltip)),
                    new RIBBON.ButtonDefinition(ResX.CMS.CompanyHierarchy, this.ShowCompanyHierarchyCommand, "Hierarchy", RIBBON.RibbonItemSize.Default, ResX.CMS.CompanyHierarchyTooltip),
                    new RIBBON.ButtonDefinition(ResX.CMS.EditCertificates, this.EditCompanyCertificatesCommand, "Certificate", RIBBON.RibbonItemSize.Default, ResX.CMS.EditCertificatesTooltip),
                    new RIBBON.ButtonDefinition(ResX.CMS.MergeCompanies, this.MergeCompaniesCommand, "MergeCompanies", RIBBON.RibbonItemSize.Default, ResX.CMS.FunctionWillMergeCompanies),
                    new RIBBON.ButtonDefinition(ResX.CMS.EditAttachments, this.EditCompanyAttachmentsCommand, "Attachments", RIBBON.RibbonItemSize.Default, ResX.CMS.EditAttachmentsTooltip),
                }));
            ribbonItems.Add(new RIBBON.GroupDefinition(
                ResX.CMS.Employees,
                "Employee",
                new RIBBON.RibbonItem[]
                {
                    new RIBBON.ButtonDefinition(ResX.CMS.Add, this.AddEmployeeCommand, "Add", RIBBON.RibbonItemSize.Default, new RIBBON.TooltipDefinition(ResX.CMS.AddEmployee, ResX.CMS.AddEmployeeTooltip)),
                    new RIBBON.ButtonDefinition(ResX.CMS.Remove, this.DeleteEmployeeCommand, "Delete", RIBBON.RibbonItemSize.Default, new RIBBON.TooltipDefinition(ResX.CMS.RemoveEmployee, ResX.CMS.RemoveEmployeeTooltip)),
                    new RIBBON.ButtonDefinition(ResX.CMS.Edit, this.EditEmployeeCommand, "Edit", RIBBON.RibbonItemSize.Default, new RIBBON.TooltipDefinition(ResX.CMS.EditEmployee, ResX.CMS.EditEmployeeTooltip)),
                    new RIBBON.ButtonDefinition(ResX.CMS.Search, this.FindEmployeeCommand, "FindEmployee", RIBBON.RibbonItemSize.Default, new RIBBON.TooltipDefinition(ResX.CMS.SearchEmployee, ResX.CMS.SearchEmployeeTooltip)),
                }));
			// EditColumnsCommand and ResetColumnWidthsCommand are not declared here and come from
			// the base class, as do EditFiltersCommand and RemoveFiltersCommand below.
			ribbonItems.Add(new RIBBON.GroupDefinition(
                ResX.CMS.Data,
                "Database",
                new RIBBON.RibbonItem[]
                {
                    new RIBBON.ButtonDefinition(ResX.CMS.EditVisibleColumns, this.EditColumnsCommand, "EditColumns", RIBBON.RibbonItemSize.MiddleOrSmaller, ResX.CMS.EditVisibleColumnsTooltip),
                    new RIBBON.ButtonDefinition(ResX.CMS.ResetColumnWidths, this.ResetColumnWidthsCommand, "Reset", RIBBON.RibbonItemSize.MiddleOrSmaller, ResX.CMS.ResetColumnWidthsTooltip),
                    new RIBBON.ButtonDefinition(ResX.CMS.Refresh, this.RefreshCommand, "Refresh", RIBBON.RibbonItemSize.MiddleOrSmaller, ResX.CMS.RefreshTooltip),
				}));
            ribbonItems.Add(new RIBBON.GroupDefinition(
                ResX.CMS.Print,
                "Printer",
                new RIBBON.RibbonItem[]
                {
                    new RIBBON.ButtonDefinition(ResX.CMS.Reports, this.PrintCommand, "Printer", RIBBON.RibbonItemSize.Default, ResX.CMS.ReportsTooltip),
				}));
            // The options toggle writes ShowFilterOptions through its lambda and receives the
            // property's current value when the ribbon is built.
            ribbonItems.Add(new RIBBON.GroupDefinition(
                ResX.CMS.Filters,
                "Filter",
                new RIBBON.RibbonItem[]
                {
                    new RIBBON.ButtonDefinition(ResX.CMS.Edit, this.EditFiltersCommand, "EditFilter", RIBBON.RibbonItemSize.MiddleOrSmaller, new RIBBON.TooltipDefinition(ResX.CMS.EditFilters, ResX.CMS.EditFiltersTooltip)),
                    new RIBBON.ToggleButtonDefinition(ResX.CMS.Options, null, x => this.ShowFilterOptions = x, this.ShowFilterOptions, "FilterOptions", RIBBON.RibbonItemSize.MiddleOrSmaller, new RIBBON.TooltipDefinition(ResX.CMS.FilterOptions, ResX.CMS.FilterOptionsTooltip)),
                    new RIBBON.ButtonDefinition(ResX.CMS.Remove, this.RemoveFiltersCommand, "RemoveFilter", RIBBON.RibbonItemSize.MiddleOrSmaller, new RIBBON.TooltipDefinition(ResX.CMS.RemoveFilters, ResX.CMS.RemoveFiltersTooltip)),
				}));
			return ribbonItems;
        }
        #endregion
    }
}
