/*
 * Backs a recycle bin screen that lists soft-deleted projects, employees and companies and either
 * deletes or restores the selected ones. Each deleted list is loaded once from the admin
 * controller into an observable collection. Each selection starts as an empty collection that the
 * commands read. Every delete first asks for confirmation, while restores run without asking.
 * Every command handles items one at a time, updating the shown list and saving after each item.
 * All six commands are enabled only when the edit right, read once at construction, is granted and
 * their selection is not empty.
 */
using CMS.Controllers;
using CMS.Controllers.Admin;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace CMS.ViewModels.Admin
{
    public class RecycleBinViewModel : ModuleViewModelBase<AdminController>
    {
        /// <summary>
        /// The controller is built from the current session's user name, so its rights and queries
        /// follow whoever is logged in when this view model is created.
        /// </summary>
        public RecycleBinViewModel() : base(new AdminController(UserSession.Instance.UserName))
        {
            canEdit = manager.CanEdit();
        }


        private ObservableCollection<Project> deletedProjects;
        public ObservableCollection<Project> DeletedProjects
        {
            get
            {
                if (deletedProjects == null)
                {
                    // Loaded on first access and then changed only by this class's commands, so
                    // items deleted elsewhere afterwards do not show up until a new view model is
                    // made.
                    deletedProjects = new ObservableCollection<Project>(manager.GetDeletedProjects());
                }
                return deletedProjects;
            }
        }

        private ObservableCollection<Project> selectedProjects;
        public ObservableCollection<Project> SelectedProjects
        {
            get
            {
                if (selectedProjects == null)
                {
                    // Starts empty and is never filled here; the commands act on whatever it holds
                    // when they run.
                    selectedProjects = new ObservableCollection<Project>();
                }
                return selectedProjects;
            }
        }

        private ObservableCollection<Employee> deletedEmployees;
        public ObservableCollection<Employee> DeletedEmployees
        {
            get
            {
                if (deletedEmployees == null)
                {
                    deletedEmployees = new ObservableCollection<Employee>(manager.GetDeletedEmployees());
                }
                return deletedEmployees;
            }
        }

        private ObservableCollection<Employee> selectedEmployees;
        public ObservableCollection<Employee> SelectedEmployees
        {
            get
            {
                if (selectedEmployees == null)
                {
                    selectedEmployees = new ObservableCollection<Employee>();
                }
                return selectedEmployees;
            }
        }

        private ObservableCollection<Company> deletedCompanies;
        public ObservableCollection<Company> DeletedCompanies
        {
            get
            {
                if (deletedCompanies == null)
                {
                    deletedCompanies = new ObservableCollection<Company>(manager.GetDeletedCompanies());
                }
                return deletedCompanies;
            }
        }

        private ObservableCollection<Company> selectedCompanies;
        public ObservableCollection<Company> SelectedCompanies
        {
            get
            {
                if (selectedCompanies == null)
                {
                    selectedCompanies = new ObservableCollection<Company>();
                }
                return selectedCompanies;
            }
        }

        public override ModuleType Module
        {
            get
            {
                return ModuleType.RecycleBin;
            }
        }

        private ICommand deleteProjectCommand;
        public ICommand DeleteProjectCommand
        {
            get
            {
                if (deleteProjectCommand == null)
                {
                    // Created on first access and reused, so every binding shares one command
                    // instance.
                    deleteProjectCommand = new ActionCommand(param => DeleteProjectCommandExecute(), param => DeleteProjectCommandCanExecute);
                }
                return deleteProjectCommand;
            }
        }
        private void DeleteProjectCommandExecute()
        {
            // Only an exact true answer proceeds; a false or null result leaves everything
            // untouched.
            if (UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageConfirmDeletionOfProjectsQuestion, MessageType.Question, false) == true)
            {
                // Iterates over a copy of the selection, so changes to SelectedProjects while
                // items are removed do not break the loop.
                foreach (var project in SelectedProjects.ToList())
                {
                    DeletedProjects.Remove(project);
                    manager.AdminDeleteProject(project);
                    // Saving inside the loop commits each project on its own, so if a later save
                    // throws, the earlier ones stay saved.
                    manager.SaveChanges();
                }
            }
        }
        private bool DeleteProjectCommandCanExecute
        {
            get
            {
                return canEdit && SelectedProjects.Count > 0;
            }
        }
        
        private ICommand undoDeleteProjectCommand;
        public ICommand UndoDeleteProjectCommand
        {
            get
            {
                if (undoDeleteProjectCommand == null)
                {
                    undoDeleteProjectCommand = new ActionCommand(param => UndoDeleteProjectCommandExecute(), param => UndoDeleteProjectCommandCanExecute);
                }
                return undoDeleteProjectCommand;
            }
        }
        private void UndoDeleteProjectCommandExecute()
        {
            // Restoring asks no question, unlike deleting.
            foreach (var project in SelectedProjects.ToList())
            {
                // Undelete is a static call on AdminController, and the following SaveChanges on
                // this instance persists it.
                AdminController.AdminUndeleteProject(project);
                manager.SaveChanges();
                DeletedProjects.Remove(project);
            }
        }
        private bool UndoDeleteProjectCommandCanExecute
        {
            get
            {
                return canEdit && SelectedProjects.Count > 0;
            }
        }

        private ICommand deleteEmployeeCommand;
        public ICommand DeleteEmployeeCommand
        {
            get
            {
                if (deleteEmployeeCommand == null)
                {
                    deleteEmployeeCommand = new ActionCommand(param => DeleteEmployeeCommandExecute(), param => DeleteEmployeeCommandCanExecute);
                }
                return deleteEmployeeCommand;
            }
        }
        private void DeleteEmployeeCommandExecute()
        {
            if (UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageConfirmDeletionOfEmployeesQuestion, MessageType.Question, false) == true)
            {
                foreach (var employee in SelectedEmployees.ToList())
                {
                    DeletedEmployees.Remove(employee);
                    manager.AdminDeleteEmployee(employee);
                    manager.SaveChanges();
                }
            }
        }
        private bool DeleteEmployeeCommandCanExecute
        {
            get
            {
                return canEdit && SelectedEmployees.Count > 0;
            }
        }

        private ICommand undoDeleteEmployeeCommand;
        public ICommand UndoDeleteEmployeeCommand
        {
            get
            {
                if (undoDeleteEmployeeCommand == null)
                {
                    undoDeleteEmployeeCommand = new ActionCommand(param => UndoDeleteEmployeeCommandExecute(), param => UndoDeleteEmployeeCommandCanExecute);
                }
                return undoDeleteEmployeeCommand;
            }
        }
        private void UndoDeleteEmployeeCommandExecute()
        {
            foreach (var employee in SelectedEmployees.ToList())
            {
                // An employee whose company is still deleted would come back under a deleted
                // company, so the company is restored first and taken off the company list if it
                // is shown there.
                if (employee.Company.Deleted)
                {
                    AdminController.AdminUndeleteCompany(employee.Company);
                    // The Contains check covers a deleted company that is not in this view's list,
                    // for example one deleted after the list was loaded.
                    if (DeletedCompanies.Contains(employee.Company))
                    {
                        DeletedCompanies.Remove(employee.Company);
                    }
                }
                DeletedEmployees.Remove(employee);
                AdminController.AdminUndeleteEmployee(employee);
                manager.SaveChanges();
            }
        }
        private bool UndoDeleteEmployeeCommandCanExecute
        {
            get
            {
                return canEdit && SelectedEmployees.Count > 0;
            }
        }

        private ICommand deleteCompanyCommand;
        public ICommand DeleteCompanyCommand
        {
            get
            {
                if (deleteCompanyCommand == null)
                {
                    deleteCompanyCommand = new ActionCommand(param => DeleteCompanyCommandExecute(), param => DeleteCompanyCommandCanExecute);
                }
                return deleteCompanyCommand;
            }
        }
        private void DeleteCompanyCommandExecute()
        {
            if (UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageConfirmDeletionOfCompaniesQuestion, MessageType.Question, false) == true)
            {
                foreach (var company in SelectedCompanies.ToList())
                {
                    // Employees of the chosen company are taken off the deleted-employees list
                    // first, so that list does not keep showing people whose company is being
                    // deleted.
                    foreach (var employee in company.Employees)
                    {
                        if (DeletedEmployees.Contains(employee))
                        {
                            DeletedEmployees.Remove(employee);
                        }
                    }
                    DeletedCompanies.Remove(company);
                    manager.AdminDeleteCompany(company);
                    // As with projects, each company is saved separately inside the loop.
                    manager.SaveChanges();
                }
            }
        }
        private bool DeleteCompanyCommandCanExecute
        {
            get
            {
                return canEdit && SelectedCompanies.Count > 0;
            }
        }

        private ICommand undoDeleteCompanyCommand;
        public ICommand UndoDeleteCompanyCommand
        {
            get
            {
                if (undoDeleteCompanyCommand == null)
                {
                    undoDeleteCompanyCommand = new ActionCommand(param => UndoDeleteCompanyCommandExecute(), param => UndoDeleteCompanyCommandCanExecute);
                }
                return undoDeleteCompanyCommand;
            }
        }
        private void UndoDeleteCompanyCommandExecute()
        {
            // Restoring a company does not touch DeletedEmployees, so its deleted employees stay
            // listed and must be restored on their own.
            foreach (var company in SelectedCompanies.ToList())
            {
                DeletedCompanies.Remove(company);
                AdminController.AdminUndeleteCompany(company);
                manager.SaveChanges();
            }
        }
        private bool UndoDeleteCompanyCommandCanExecute
        {
            get
            {
                return canEdit && SelectedCompanies.Count > 0;
            }
        }

        /// <summary>
        /// Read from the controller once in the constructor; a change of rights during the view's
        /// life is not seen by the CanExecute checks.
        /// </summary>
        private readonly bool canEdit;
    }
}
