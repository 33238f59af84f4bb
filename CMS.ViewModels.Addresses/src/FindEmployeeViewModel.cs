/*
 * Provides a searchable employee list. All employees are loaded once from the controller and shown
 * through a sorted, filtered collection view, so changing the search text or the inactive switch
 * filters that view again instead of reloading. Each filter change recomputes
 * FilteredEmployeeCount from the view and raises a change notification for it.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using CMS.Controllers.Addresses;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Addresses {
    public class FindEmployeeViewModel : ViewModel {
        #region [Var's]
        private readonly AddressesController manager;
        /// <summary>
        /// Null until AllEmployees is first read. The setters below read AllEmployees, so they also
        /// trigger the load.
        /// </summary>
        private ObservableCollection<Employee> allEmployees;
        private Employee currentEmployee;
        private bool showInactiveEmployees;
        private string findEmployeeFilter;
        #endregion

        #region [Constructors]
        public FindEmployeeViewModel(AddressesController manager) {
            this.manager = manager;
        }
        #endregion

        #region [ViewModelProperties]
        public ObservableCollection<Employee> AllEmployees {
            get {
                if (allEmployees == null) {
                    var employees = manager.GetEmployees();
                    // Without a view to filter this is the full count; otherwise the count is taken
                    // from the filtered view below.
                    FilteredEmployeeCount = employees.Count;
                    allEmployees = new ObservableCollection<Employee>(employees);
                    var view = allEmployees.GetView();
                    if (view != null) {
                        // When a view is available it is sorted by Name, ascending, and the filter
                        // is applied.
                        view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                        view.Filter = EmployeeFilter;
                        // For example, 10 employees with 2 inactive, a blank search and inactive
                        // employees hidden give 8.
                        FilteredEmployeeCount = view.Count;
                        OnPropertyChanged(() => FilteredEmployeeCount);
                    }
                }
                return allEmployees;
            }
        }
        public Employee CurrentEmployee {
            get {
                return currentEmployee;
            }

            set {
                if (currentEmployee != value) {
                    currentEmployee = value;
                    OnPropertyChanged(() => CurrentEmployee);
                }
            }
        }
        public bool ShowInactiveEmployees {
            get {
                return showInactiveEmployees;
            }

            set {
                if (showInactiveEmployees != value) {
                    showInactiveEmployees = value;
                    OnPropertyChanged(() => ShowInactiveEmployees);
                    var view = AllEmployees.GetView();
                    if (view != null) {
                        // The filter is assigned again so the view checks every item against the
                        // new switch value.
                        view.Filter = x => EmployeeFilter(x);
                        OnPropertyChanged(() => AllEmployees);
                        FilteredEmployeeCount = view.Count;
                        OnPropertyChanged(() => FilteredEmployeeCount);
                    }
                }
            }
        }
        public string FindEmployeeFilter {
            get {
                return findEmployeeFilter;
            }

            set {
                if (findEmployeeFilter != value) {
                    findEmployeeFilter = value;
                    OnPropertyChanged(() => FindEmployeeFilter);
                    var view = AllEmployees.GetView();
                    if (view != null) {
                        // The filter is assigned again so the view checks every item against the
                        // new text.
                        view.Filter = EmployeeFilter;
                        FilteredEmployeeCount = view.Count;
                        OnPropertyChanged(() => FilteredEmployeeCount);
                    }
                }
            }
        }
        /// <summary>
        /// Set only by the code above, and it stays 0 until AllEmployees is first read.
        /// </summary>
        public int FilteredEmployeeCount { get; private set; }
        private bool EmployeeFilter(object obj) {
            if (!(obj is Employee)) {
                return false;
            }
            var item = obj as Employee;
            // An item passes when the search is blank or its name contains the search text in any
            // case, and also when it is active or inactive employees are shown. A null name never
            // matches a non-blank search.
            return (string.IsNullOrWhiteSpace(FindEmployeeFilter) || (item.Name?.ToLower().Contains(FindEmployeeFilter.ToLower()) == true)) && (ShowInactiveEmployees || !item.Inactive);
        }        
        #endregion
    }
}
