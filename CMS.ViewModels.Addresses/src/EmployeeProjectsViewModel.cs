/*
 * Manages one employee's project assignments in a dialog. The assignment list is read from the
 * controller on first access. Adding offers only projects the employee is not on yet, creates the
 * assignment through the controller, selects it and calls SaveChanges. Deleting asks for
 * confirmation, then removes the assignment through the controller and from the list. Only the add
 * path calls SaveChanges in this class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CMS.Controllers.Addresses;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Addresses {
    public class EmployeeProjectsViewModel : ViewModel {
        #region [Var's]
        /// <summary>
        /// Controller from the caller, used to read projects and assignments and to add or remove
        /// them.
        /// </summary>
        private readonly AddressesController manager;
        /// <summary>
        /// Null until EmployeeProjects is first read, and it stays null when there is no employee.
        /// </summary>
        private ObservableCollection<ProjectEmployee> employeeProjects;
        private ProjectEmployee currentEmployeeProject;
        #endregion

        #region [Constructors]
        public EmployeeProjectsViewModel(AddressesController manager, Employee employee) {
            this.manager = manager;
            CurrentEmployee = employee;
        }
        #endregion

        #region [ViewModelProperties]
        public Employee CurrentEmployee { get; }
        public ObservableCollection<ProjectEmployee> EmployeeProjects {
            get {
                if (employeeProjects == null) {
                    if (CurrentEmployee != null) {
                        // Loaded once for each view model instance. The selection is cleared on
                        // that first read.
                        employeeProjects = new ObservableCollection<ProjectEmployee>(manager.GetProjectEmployees(CurrentEmployee));
                    }
                    CurrentEmployeeProject = null;
                }
                return employeeProjects;
            }
        }
        public ProjectEmployee CurrentEmployeeProject {
            get {
                return currentEmployeeProject;
            }

            set {
                if (currentEmployeeProject != value) {
                    currentEmployeeProject = value;
                    OnPropertyChanged(() => CurrentEmployeeProject);
                }
            }
        }
        #endregion

        #region [AddEmployeeProjectCommand]
        private ICommand addEmployeeProjectCommand;
        public ICommand AddEmployeeProjectCommand {
            get {
                if (addEmployeeProjectCommand == null) {
                    addEmployeeProjectCommand = new ActionCommand(param => AddEmployeeProjectCommandExecute(), param => AddEmployeeProjectCommandCanExecute);
                }
                return addEmployeeProjectCommand;
            }
        }
        private void AddEmployeeProjectCommandExecute() {
            // The project list from the controller is changed in place below. For example,
            // projects P1, P2 and P3 with an existing assignment to P2 leave P1 and P3 to choose
            // from.
            var projects = manager.GetProjects();
            // Guards the case with no employee, where the assignment list is null.
            if(EmployeeProjects != null) {
                foreach(var projectEmployee in EmployeeProjects) {
                    if(projects.Contains(projectEmployee.Project)) {
                        projects.Remove(projectEmployee.Project);
                    }
                }
            }
            var vm = new SelectProjectViewModel(projects, false);            
            bool? ok = ViewFactory.Instance.CreateView(vm).ShowDialog();
            if(true == ok) {
                if(vm.SelectedProject != null) {
                    // A second check after the selection: an existing entry with the same employee
                    // and project shows an error instead of adding a duplicate.
                    if(!EmployeeProjects.Any(x => x.Employee == CurrentEmployee && x.Project == vm.SelectedProject)) {
                        var projectEmployee = manager.AddEmployeeToProject(CurrentEmployee, vm.SelectedProject);
                        EmployeeProjects.Add(projectEmployee);
                        CurrentEmployeeProject = projectEmployee;
                        // SaveChanges is called on the controller once the new assignment is in
                        // the list and selected.
                        manager.SaveChanges();
                    }
                    else {
                        // The employee and project objects are passed as format arguments, so
                        // their string forms fill the message.
                        UserNotificationService.Instance.Notify(string.Format(ResX.CMS.MessageEmployeeAlreadyAssigned, CurrentEmployee, vm.SelectedProject), MessageType.Error, false);
                    }
                }
            }
        }
        private bool AddEmployeeProjectCommandCanExecute {
            get {
                return CurrentEmployee != null;
            }
        }
        #endregion

        #region [DeleteEmployeeProjectCommand]
        private ICommand deleteEmployeeProjectCommand;
        public ICommand DeleteEmployeeProjectCommand {
            get {
                if (deleteEmployeeProjectCommand == null) {
                    deleteEmployeeProjectCommand = new ActionCommand(param => DeleteEmployeeProjectCommandExecute(), param => DeleteEmployeeProjectCommandCanExecute);
                }
                return deleteEmployeeProjectCommand;
            }
        }
        private void DeleteEmployeeProjectCommandExecute() {
            // Only an explicit yes removes. The controller and the list get the same selected
            // object.
            bool? ok = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteProjectAssignmentQuestion, MessageType.Question, false);
            if (true == ok) {
                var projectEmployee = CurrentEmployeeProject;
                manager.RemoveEmployeeFromProject(projectEmployee);
                EmployeeProjects.Remove(projectEmployee);
            }
        }
        /// <summary>
        /// Delete is enabled only while an assignment is selected.
        /// </summary>
        private bool DeleteEmployeeProjectCommandCanExecute {
            get {
                return CurrentEmployeeProject != null;
            }
        }
        #endregion
    }
}
