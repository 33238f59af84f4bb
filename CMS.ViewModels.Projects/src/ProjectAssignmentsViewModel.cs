/*
 * Shows the companies and employees assigned to one project, plus subcontracts for the selected
 * company, and saves every change made by its commands. Data comes from a ProjectsController,
 * which loads the project, fills the lists the first time they are read, and performs each add and
 * remove before a save. Choosing a company clears the cached employee list so it reloads for that
 * company, and it also updates whether subcontracts are shown. The edit permission is read once in
 * the constructor, and every command's can-execute checks it.
 */
using CMS.Controllers; using CMS.Controllers.Projects; using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using Messages = CMS.ResX.CMS;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System.Linq;
using System.Windows.Input;

namespace CMS.ViewModels.Projects
{
    public class ProjectAssignmentsViewModel : DBViewModelBase<CMSContext>
    {
        #region Private variables

        /// <summary>
        /// Cached lists are null until their getter first loads them. ProjectCompanies and
        /// ProjectEmployees are then changed in place by the commands, so the view stays in step
        /// without reloading.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ProjectCompany> projectCompanies;
        private ProjectCompany currentProjectCompany;
        private System.Collections.ObjectModel.ObservableCollection<ProjectEmployee> projectEmployees;
        private ProjectEmployee currentProjectEmployee;
        private Subcontract currentSubcontract;
        private System.Collections.Generic.List<ContractStatus> contractStatuses;
        private System.Collections.Generic.List<CompanyCategory> companyCategories;

        #endregion Private variables

        #region Constructor

        /// <summary>
        /// Both the permission and CurrentProject are fetched once from the id and never refreshed.
        /// The command lambdas read the can-execute properties each time they are asked, so changes
        /// in selection are picked up.
        /// </summary>
        public ProjectAssignmentsViewModel(int id) : base(new ProjectsController(UserSession.Instance.UserName))
        {
            AddProjectEmployeeCommandCanExecute = manager.CanEditItem(id);
            CurrentProject = manager.GetProject(id);

            DeleteProjectCompanyCommand = new ActionCommand(param => DeleteProjectCompanyCommandExecute(), param => DeleteProjectCompanyCommandCanExecute);
            AddProjectEmployeeCommand = new ActionCommand(param => AddProjectEmployeeCommandExecute(), param => AddProjectEmployeeCommandCanExecute);
            DeleteProjectEmployeeCommand = new ActionCommand(param => DeleteProjectEmployeeCommandExecute(), param => DeleteProjectEmployeeCommandCanExecute);
            AddSubcontractCommand = new ActionCommand(param => AddSubcontractCommandExecute(), param => AddSubcontractCommandCanExecute);
            DeleteSubcontractCommand = new ActionCommand(param => DeleteSubcontractCommandExecute(), param => DeleteSubcontractCommandCanExecute);

        }

        #endregion

        #region Properties

        /// <summary>
        /// Casts the base controller back to ProjectsController so the project-specific calls below
        /// are available; the constructor passes one in.
        /// </summary>
        protected ProjectsController manager => base.manager as ProjectsController;

        /// <summary>
        /// Exposes the constructor's permission flag for binding.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                return AddProjectEmployeeCommandCanExecute;
            }
        }

        /// <summary>
        /// True only when a company is selected and its category is marked IsSub. Both the
        /// AddSubcontract and DeleteSubcontract commands depend on it.
        /// </summary>
        public bool SubcontractsVisible
        {
            get
            {
                return CurrentProjectCompany != null && CurrentProjectCompany.Category != null && CurrentProjectCompany.Category.IsSub;
            }
        }

        public Project CurrentProject { get; }

        /// <summary>
        /// Stays null if CurrentProject could not be loaded. Otherwise it is built on first read
        /// and reused afterwards.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ProjectCompany> ProjectCompanies
        {
            get
            {
                if (projectCompanies == null && CurrentProject != null)
                {
                    projectCompanies = new System.Collections.ObjectModel.ObservableCollection<ProjectCompany>(manager.GetProjectCompanies(CurrentProject));
                }

                return projectCompanies;
            }
        }

        /// <summary>
        /// When the selection changes, a handler is attached to the new company. If that company's
        /// Category later changes, the handler raises SubcontractsVisible so the subcontract area
        /// updates.
        /// </summary>
        public ProjectCompany CurrentProjectCompany
        {
            get
            {
                return currentProjectCompany;
            }
            set
            {
                if (currentProjectCompany != value)
                {
                    currentProjectCompany = value;

                    if (currentProjectCompany != null)
                    {  currentProjectCompany.PropertyChanged += (sender, args) => { if (args.PropertyName == nameof(ProjectCompany.Category)) { OnPropertyChanged(() => SubcontractsVisible); } };
                    }

                    // Clearing the cache before raising ProjectEmployees makes the next read
                    // reload the employees for the new company and its project.
                    projectEmployees = null;
                    OnPropertyChanged(() => CurrentProjectCompany);
                    OnPropertyChanged(() => ProjectEmployees);
                    OnPropertyChanged(() => SubcontractsVisible);
                }
            }
        }

        /// <summary>
        /// Never returns null. With no company selected it returns an empty collection, which is
        /// cached until the selection changes.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ProjectEmployee> ProjectEmployees
        {
            get
            {
                if (projectEmployees == null)
                {
                    projectEmployees = CurrentProjectCompany != null
                        ? new System.Collections.ObjectModel.ObservableCollection<ProjectEmployee>(manager.GetProjectEmployees(CurrentProjectCompany.Company, CurrentProjectCompany.Project))
                        : new System.Collections.ObjectModel.ObservableCollection<ProjectEmployee>();
                }

                return projectEmployees;
            }
        }

        public ProjectEmployee CurrentProjectEmployee
        {
            get
            {
                return currentProjectEmployee;
            }
            set
            {
                if (currentProjectEmployee != value)
                {
                    currentProjectEmployee = value;
                    OnPropertyChanged(() => CurrentProjectEmployee);
                }
            }
        }

        /// <summary>
        /// Set by AddSubcontractCommand to the newly created subcontract, and used as the target of
        /// DeleteSubcontractCommand.
        /// </summary>
        public Subcontract CurrentSubcontract
        {
            get
            {
                return currentSubcontract;
            }
            set
            {
                if (currentSubcontract != value)
                {
                    currentSubcontract = value;
                    OnPropertyChanged(() => CurrentSubcontract);
                }
            }
        }

        /// <summary>
        /// Lookup lists are loaded on first read and kept for the life of this view model.
        /// </summary>
        public System.Collections.Generic.List<ContractStatus> ContractStatuses
        {
            get
            {
                if (contractStatuses == null)
                {
                    contractStatuses = manager.GetContractStatuses();
                }

                return contractStatuses;
            }
        }

        public System.Collections.Generic.List<CompanyCategory> CompanyCategories
        {
            get
            {
                if (companyCategories == null)
                {
                    companyCategories = manager.GetCompanyCategories();
                }

                return companyCategories;
            }
        }
        #endregion

        #region Methods

        #region ICommand implementations

        #region DeleteProjectAssignmentCommand

        public ICommand DeleteProjectCompanyCommand { get; }
        /// <summary>
        /// Asks the user first, and acts only on an explicit true. The selection is copied to a
        /// local because later steps change the collections it is bound to. After the removals, a
        /// single SaveChanges commits them.
        /// </summary>
        private void DeleteProjectCompanyCommandExecute()
        {
            if (UserNotificationService.Instance.Notify(Messages.MessageDeleteProjectAssignmentQuestion,
                                                     MessageType.Question,
                                                     false) == true)
            {
                var projectCompany = CurrentProjectCompany;

                // The count matches on both Company and Project. If the same company appears
                // twice, the count is 2 and its employees stay assigned.
                if (ProjectCompanies.Count(x => x.Company == projectCompany.Company && x.Project == projectCompany.Project) == 1)
                {
                    // If this was the last occurence of the company in the project, also remove the company's employees in the project.
                    // We don't want to have employees attached to a project while their company is detached.

                    foreach (var projectEmployee in ProjectEmployees.Where(x => x.Employee.Company == projectCompany.Company).ToList())
                    {
                        // Each employee is removed from the manager and from the list. The ToList
                        // copy lets the loop remove items from ProjectEmployees while iterating.
                        manager.RemoveEmployeeFromProject(projectEmployee);
                        ProjectEmployees.Remove(projectEmployee);
                    }
                }

                manager.RemoveCompanyFromProject(projectCompany);
                ProjectCompanies.Remove(projectCompany);
                manager.SaveChanges();
            }
        }
        private bool DeleteProjectCompanyCommandCanExecute => AddProjectEmployeeCommandCanExecute && CurrentProjectCompany != null;

        #endregion

        #region AddProjectEmployeeCommand

        public ICommand AddProjectEmployeeCommand { get; }
        /// <summary>
        /// Opens a dialog listing all companies and employees, with the current company
        /// preselected. If the dialog is cancelled, nothing is changed or saved.
        /// </summary>
        private void AddProjectEmployeeCommandExecute()
        {
            var companies = manager.GetCompanies();
            var employees = manager.GetEmployees();

            var vm = new SelectEmployeesViewModel(companies, employees, true, true);

            if (CurrentProjectCompany != null)
            {
                vm.SelectedCompany = CurrentProjectCompany.Company;
            }

            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                if (vm.SelectedCompany != null)
                {
                    // Looks for an existing entry for the chosen company. If one exists it is
                    // selected; otherwise a new project-company is created, added to the list and
                    // selected.
                    var existingProjectCompany = ProjectCompanies.FirstOrDefault(x => x.Company == vm.SelectedCompany);
                    if (existingProjectCompany != null)
                    {
                        // Selecting the company reloads ProjectEmployees for it, so the duplicate
                        // check below runs against that company's employees.
                        CurrentProjectCompany = existingProjectCompany;
                    }

                    if (existingProjectCompany == null)
                    {
                        var projectCompany = manager.AddCompanyToProject(vm.SelectedCompany, CurrentProject);
                        if (projectCompany != null)
                        {
                            ProjectCompanies.Add(projectCompany);
                            CurrentProjectCompany = projectCompany;
                        }
                    }
                    else if (vm.SelectedEmployees.Count == 0)
                    {
                        UserNotificationService.Instance.Notify(string.Format(Messages.MessageCompanyAlreadyAssigned, vm.SelectedCompany, CurrentProject),
                                                                MessageType.Info,
                                                                false);
                    }
                }

                // If no company was chosen, employees go to whichever company is currently
                // selected. Employees already in ProjectEmployees are reported instead of being
                // added again.
                foreach (var employee in vm.SelectedEmployees)
                {
                    if (ProjectEmployees != null && !ProjectEmployees.Any(x => x.Employee == employee))
                    {
                        var projectEmployee = manager.AddEmployeeToProject(employee, CurrentProject);
                        if (projectEmployee != null)
                        {
                            ProjectEmployees.Add(projectEmployee);
                            // When several employees are added, the last one added ends up
                            // selected.
                            CurrentProjectEmployee = projectEmployee;
                        }
                    }
                    else
                    {
                        UserNotificationService.Instance.Notify(string.Format(Messages.MessageEmployeeAlreadyAssigned, employee, CurrentProject),
                                                                MessageType.Info,
                                                                false);
                    }
                }

                // Everything added through the manager in this run is committed in one save.
                manager.SaveChanges();
            }
        }
        /// <summary>
        /// Assigned only in the constructor. This one flag gates all five commands.
        /// </summary>
        private bool AddProjectEmployeeCommandCanExecute {get; }

        #endregion

        #region DeleteProjectEmployeeCommand
        public ICommand DeleteProjectEmployeeCommand { get; }
        /// <summary>
        /// Asks the user first. The entry is removed from both the manager and the visible list,
        /// then saved.
        /// </summary>
        private void DeleteProjectEmployeeCommandExecute()
        {
            if (UserNotificationService.Instance.Notify(Messages.MessageDeleteProjectAssignmentQuestion,
                                                     MessageType.Question,
                                                     false) == true)
            {
                var projectEmployee = CurrentProjectEmployee;
                manager.RemoveEmployeeFromProject(projectEmployee);
                ProjectEmployees.Remove(projectEmployee);
                manager.SaveChanges();
            }
        }
        private bool DeleteProjectEmployeeCommandCanExecute => AddProjectEmployeeCommandCanExecute && CurrentProjectEmployee != null;

        #endregion

        #region AddSubcontractCommand

        public ICommand AddSubcontractCommand { get; }
        /// <summary>
        /// Creates the subcontract for the selected company without asking the user, selects it and
        /// saves. Its can-execute needs edit permission and a company whose category is marked
        /// IsSub.
        /// </summary>
        private void AddSubcontractCommandExecute()
        {
            var subcontract = manager.AddSubcontract(CurrentProjectCompany);
            CurrentSubcontract = subcontract;
            manager.SaveChanges();


        }
        private bool AddSubcontractCommandCanExecute => AddProjectEmployeeCommandCanExecute && CurrentProjectCompany != null && SubcontractsVisible;

        #endregion

        #region DeleteSubcontractCommand

        public ICommand DeleteSubcontractCommand { get; }
        /// <summary>
        /// Asks the user before removing the selected subcontract through the manager and saving.
        /// </summary>
        private void DeleteSubcontractCommandExecute()
        {
            if (UserNotificationService.Instance.Notify(Messages.MessageDeleteSubcontractQuestion,
                                                     MessageType.Question,
                                                     false) == true)
            {
                var subcontract = CurrentSubcontract;
                manager.RemoveSubcontract(subcontract);
                manager.SaveChanges();
            }
        }
        /// <summary>
        /// Needs edit permission, a subcontract-category company and a selected subcontract.
        /// </summary>
        private bool DeleteSubcontractCommandCanExecute => AddProjectEmployeeCommandCanExecute && SubcontractsVisible && CurrentSubcontract != null;

        #endregion
        #endregion
        #endregion
    }
}
