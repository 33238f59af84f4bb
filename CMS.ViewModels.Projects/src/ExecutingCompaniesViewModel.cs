/*
 * Manages which of a project's assigned companies act as executing companies. The constructor
 * fetches the project's company assignments right away, while the executing-company list is
 * fetched on its first read. Adding offers only the assigned companies that are not yet executing,
 * in a selection dialog, and registers each chosen one through the controller. Deleting removes
 * the selected executing company through the controller and from the displayed list.
 */
using CMS.Controllers.Projects;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace CMS.ViewModels.Projects
{
    public class ExecutingCompaniesViewModel : ViewModel
    {
        private readonly ProjectsController manager;
        /// <summary>
        /// Snapshot taken once in the constructor; assignments changed after construction are not
        /// offered by the add dialog.
        /// </summary>
        private readonly List<ProjectCompany> projectCompanies;

        public ExecutingCompaniesViewModel(ProjectsController manager, Project project)
        {
            this.manager = manager;
            // Fetched eagerly, unlike ExecutingCompanies.
            this.projectCompanies = manager.GetProjectCompanies(project);
            this.CurrentProject = project;
        }

        /// <summary>
        /// Get-only; set once in the constructor and used by both commands.
        /// </summary>
        public Project CurrentProject { get; }

        private ObservableCollection<Company> executingCompanies;

        public ObservableCollection<Company> ExecutingCompanies
        {
            get
            {
                // Loaded on first read; after that, the commands keep it in step by hand.
                if (executingCompanies == null) executingCompanies = new ObservableCollection<Company>(manager.GetExecutingCompanies(this.CurrentProject));
                return executingCompanies;
            }
        }

        private Company currentExecutingCompany;

        /// <summary>
        /// Selection the delete command acts on; the add command also moves it to the newly added
        /// companies.
        /// </summary>
        public Company CurrentExecutingCompany
        {
            get { return currentExecutingCompany; }
            set
            {
                if (currentExecutingCompany != value)
                {
                    currentExecutingCompany = value;
                    OnPropertyChanged(() => CurrentExecutingCompany);
                }
            }
        }

        #region AddExecutingCompanyCommand

        private ICommand addExecutingCompanyCommand;

        public ICommand AddExecutingCompanyCommand
        {
            get
            {
                if (addExecutingCompanyCommand == null)
                {
                    addExecutingCompanyCommand = new ActionCommand(
                        param => { this.AddExecutingCompanyCommandExecute(); },
                        param => { return this.AddExecutingCompanyCommandCanExecute; });
                }
                return addExecutingCompanyCommand;
            }
        }

        /// <summary>
        /// Builds the candidate list by skipping companies already in ExecutingCompanies. For
        /// example, with assignments for A, B and C and A already executing, the dialog offers B
        /// and C. Nothing changes unless the dialog returns exactly true.
        /// </summary>
        private void AddExecutingCompanyCommandExecute()
        {
            var companies = new List<Company>();
            foreach (var pc in this.projectCompanies)
            {
                if (!this.ExecutingCompanies.Contains(pc.Company)) companies.Add(pc.Company);
            }

            var vm = new SelectCompaniesViewModel(companies, true);
            if (ViewFactory.Instance.CreateView(vm).ShowDialog() == true)
            {
                // Each chosen company is registered with the controller and then shown. The
                // selection is reassigned on every pass, so it ends on the last company chosen.
                foreach (var company in vm.SelectedCompanies)
                {
                    this.manager.AddExecutingCompany(company, this.CurrentProject);
                    this.ExecutingCompanies.Add(company);
                    this.CurrentExecutingCompany = company;
                }
            }
        }

        /// <summary>
        /// Enabled whenever a project was supplied.
        /// </summary>
        private bool AddExecutingCompanyCommandCanExecute
        {
            get
            {
                return (this.CurrentProject != null);
            }
        }

        #endregion //AddExecutingCompanyCommand

        #region DeleteExecutingCompanyCommand

        private ICommand deleteExecutingCompanyCommand;

        public ICommand DeleteExecutingCompanyCommand
        {
            get
            {
                if (deleteExecutingCompanyCommand == null)
                {
                    deleteExecutingCompanyCommand = new ActionCommand(
                        param => { this.DeleteExecutingCompanyCommandExecute(); },
                        param => { return this.DeleteExecutingCompanyCommandCanExecute; });
                }
                return deleteExecutingCompanyCommand;
            }
        }

        /// <summary>
        /// Controller first, then the displayed list; the can-execute guard keeps a null selection
        /// from reaching here.
        /// </summary>
        private void DeleteExecutingCompanyCommandExecute()
        {
            var executingCompany = CurrentExecutingCompany;
            this.manager.DeleteExecutingCompany(executingCompany, this.CurrentProject);
            this.ExecutingCompanies.Remove(executingCompany);
        }

        private bool DeleteExecutingCompanyCommandCanExecute
        {
            get
            {
                return CurrentExecutingCompany != null;
            }
        }

        #endregion //DeleteExecutingCompanyCommand
    }
}
