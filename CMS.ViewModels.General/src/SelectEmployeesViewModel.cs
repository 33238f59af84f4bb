/*
 * Backs an employee picker. Companies and employees are copied into observable collections whose
 * views are sorted by Name and LastName. Changing the selected company, the employee filter text
 * or ShowInactive reassigns EmployeeFilter to the employees view, which re-evaluates every item.
 * Changing the company filter text does the same for CompanyFilter. Employees appear only under
 * the selected company, and Validate enforces an employee choice when the company is fixed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ResX;
using ES.Tools.Core.MVVM;
using System.Windows.Data;

namespace CMS.ViewModels.General
{
  public class SelectEmployeesViewModel : ViewModel, IValidatingViewModel
  {
    public SelectEmployeesViewModel(IList<Company> companies, IList<Employee> employees) :
      this(companies, employees, false, false)
    {
    }

    public SelectEmployeesViewModel(IList<Company> companies, IList<Employee> employees, bool multiSelect, bool canSelectCompany) :
      this(companies, employees, multiSelect, canSelectCompany, null)
    {
    }

    /// <summary>
    /// The field is set directly, skipping the setter's notification. FilterEmployees runs last so
    /// the view starts filtered, and with a null company the employee list starts empty.
    /// </summary>
    public SelectEmployeesViewModel(IList<Company> companies, IList<Employee> employees, bool multiSelect, bool canSelectCompany, Company selectedCompany)
    {
      MultiSelect = multiSelect;
      CanSelectCompany = canSelectCompany;
      this.selectedCompany = selectedCompany;
      SelectedEmployees = new ObservableCollection<Employee>();

      Companies = new ObservableCollection<Company>(companies);
      // Sorting is added only when GetView returns a view, so a null view leaves the companies in
      // their input order.
      var companiesView = Companies.GetView();
      if (companiesView != null)
      {
        companiesView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
      }

      Employees = new ObservableCollection<Employee>(employees);
      var employeesView = Employees.GetView();
      if (employeesView != null)
      {
        employeesView.SortDescriptions.Add(new SortDescription("LastName", ListSortDirection.Ascending));
      }
      FilterEmployees();
    }

    public bool MultiSelect { get; set; }

    // Can the user change the current company.
    public bool CanSelectCompany { get; set; }


    public ObservableCollection<Company> Companies { get; }

    private Company selectedCompany;
    public Company SelectedCompany
    {
      get => selectedCompany;
      set
      {
        // Refiltering happens only on a real change, so setting the same company again does not
        // re-evaluate the list.
        if (selectedCompany != value)
        {
          selectedCompany = value;
          OnPropertyChanged(() => SelectedCompany);
          FilterEmployees();
        }
      }
    }

    public ObservableCollection<Employee> Employees { get; }

    private Employee selectedEmployee;

    public Employee SelectedEmployee
    {
      get => selectedEmployee;
      set
      {
        if (selectedEmployee != value)
        {
          selectedEmployee = value;
          OnPropertyChanged(() => SelectedEmployee);
        }
      }
    }

    public ObservableCollection<Employee> SelectedEmployees { get; }

    private string filterTextCompanies;
    public string FilterTextCompanies
    {
      get => filterTextCompanies;
      set
      {
        if (filterTextCompanies != value)
        {
          filterTextCompanies = value;
          OnPropertyChanged(() => FilterTextCompanies);
          FilterCompanies();
        }
      }
    }

    private string filterTextEmployees;
    public string FilterTextEmployees
    {
      get => filterTextEmployees;
      set
      {
        if (filterTextEmployees != value)
        {
          filterTextEmployees = value;
          OnPropertyChanged(() => FilterTextEmployees);
          FilterEmployees();
        }
      }
    }

    private bool showInactive = false;
    public bool ShowInactive
    {
      get => showInactive;
      set
      {
        if (showInactive != value)
        {
          showInactive = value;
          OnPropertyChanged(() => ShowInactive);
          FilterEmployees();
        }
      }
    }

    private void FilterEmployees()
    {
      // Assigning Filter makes the view re-run the predicate over all items, so reassigning the
      // same method is what refreshes the list after any criterion changes.
      var viewEmployees = (CollectionView)CollectionViewSource.GetDefaultView(Employees);
      if (viewEmployees != null)
      {
        viewEmployees.Filter = EmployeeFilter;
      }

    }
    private void FilterCompanies()
    {
      var viewCompanies = (CollectionView)CollectionViewSource.GetDefaultView(Companies);
      if (viewCompanies != null)
      {
        viewCompanies.Filter = CompanyFilter;
      }
    }

    private bool CompanyFilter(object obj)
    {
      if (obj is Company company)
      {
        // Blank or whitespace filter text shows every company. Otherwise the match is a
        // lower-cased substring test on ToString, e.g. "acm" matches "ACME Ltd".
        if (string.IsNullOrWhiteSpace(FilterTextCompanies))
          return true;

        if (string.IsNullOrWhiteSpace(company.ToString()))
          return false;

        return company.ToString().ToLower().Contains(FilterTextCompanies.ToLower());
      }

      return false;
    }

    private bool EmployeeFilter(object obj)
    {
      if (obj is Employee employee)
      {
        // All three tests must pass: same company, active or ShowInactive on, and a text match.
        // For example, with filter "mi", an active "Smith" in the selected company is shown, but
        // an inactive one is hidden unless ShowInactive is true.
        if (SelectedCompany != null && employee.Company == SelectedCompany)
        {
          if (ShowInactive || !employee.Inactive)
          {
            if (string.IsNullOrWhiteSpace(FilterTextEmployees))
              return true;

            if (string.IsNullOrWhiteSpace(employee.ToString()))
              return false;
            return employee.ToString().ToLower().Contains(FilterTextEmployees.ToLower());
          }
        }
      }

      return false;
    }

    public bool Validate()
    {
      // A missing employee is accepted when the company can be changed. Otherwise the user gets a
      // warning and the dialog must not proceed.
      if (!CanSelectCompany && SelectedEmployee == null)
      {
        UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageSelectAnEmployeeWarning, MessageType.Warning, false);
        return false;
      }
      return true;
    }
  }
}
