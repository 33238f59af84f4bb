/*
 * Lists the companies assigned to a project and lets the user rate the selected one on a five-step
 * scale from -2 to 2. The company list is fetched from the controller on its first read. Each of
 * the five commands writes one fixed value to the selected ProjectCompany's Evaluation, and each
 * is enabled only while a company is selected. The writes go straight to that object, and no
 * controller call is made on these paths. Picking one rating after another replaces the value
 * rather than adding to it: PlusTwo then MinusOne leaves Evaluation at -1.
 */
using CMS.Controllers.Projects;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace CMS.ViewModels.Projects
{
    public class EvaluationsViewModel : ViewModel
    {
        /// <summary>
        /// Used here only to load the project's companies.
        /// </summary>
        private readonly ProjectsController manager;
        /// <summary>
        /// Project whose company assignments are listed.
        /// </summary>
        private readonly Project currentProject;

        public EvaluationsViewModel(ProjectsController manager, Project project)
        {
            this.manager = manager;
            this.currentProject = project;
        }

        /// <summary>
        /// Null until ProjectCompanies is first read.
        /// </summary>
        private ObservableCollection<ProjectCompany> projectCompanies;

        public ObservableCollection<ProjectCompany> ProjectCompanies
        {
            get
            {
                // Lazy load: the controller is queried once, and later reads return the same
                // collection.
                if (projectCompanies == null) projectCompanies = new ObservableCollection<ProjectCompany>(manager.GetProjectCompanies(this.currentProject));
                return projectCompanies;
            }
        }

        private ProjectCompany currentProjectCompany;

        /// <summary>
        /// Target of all five rating commands; clearing it disables every one of them.
        /// </summary>
        public ProjectCompany CurrentProjectCompany
        {
            get { return currentProjectCompany; }
            set
            {
                // Skips notification when the same instance is assigned again.
                if (currentProjectCompany != value)
                {
                    currentProjectCompany = value;
                    OnPropertyChanged(() => CurrentProjectCompany);
                }
            }
        }

    
        #region SetEvaluationMinusTwoCommand

         /// <summary>
         /// Cached command for the lowest rating.
         /// </summary>
         private ICommand setEvaluationMinusTwoCommand;

        public ICommand SetEvaluationMinusTwoCommand
        {
            get
            {
                if (setEvaluationMinusTwoCommand == null)
                {
                    // The second lambda is the can-execute check, so the command stays disabled
                    // until a company is selected.
                    setEvaluationMinusTwoCommand = new ActionCommand(
                        param => { this.SetEvaluationMinusTwoCommandExecute(); },
                        param => { return this.SetEvaluationMinusTwoCommandCanExecute; });
                }
                return setEvaluationMinusTwoCommand;
            }
        }

        /// <summary>
        /// Sets the lowest step, -2; for example, a company rated 1 becomes -2.
        /// </summary>
        private void SetEvaluationMinusTwoCommandExecute()
        {
            this.CurrentProjectCompany.Evaluation = -2;
        }

        /// <summary>
        /// Keeps the execute method from dereferencing a null selection.
        /// </summary>
        private bool SetEvaluationMinusTwoCommandCanExecute
        {
            get
            {
                return (this.CurrentProjectCompany != null);
            }
        }

        #endregion //SetEvaluationMinusTwoCommand

        #region SetEvaluationMinusOneCommand

        private ICommand setEvaluationMinusOneCommand;

        public ICommand SetEvaluationMinusOneCommand
        {
            get
            {
                if (setEvaluationMinusOneCommand == null)
                {
                    // Built once on first read; the predicate ties availability to the selection.
                    setEvaluationMinusOneCommand = new ActionCommand(
                        param => { this.SetEvaluationMinusOneCommandExecute(); },
                        param => { return this.SetEvaluationMinusOneCommandCanExecute; });
                }
                return setEvaluationMinusOneCommand;
            }
        }

        /// <summary>
        /// Writes -1, one step below neutral.
        /// </summary>
        private void SetEvaluationMinusOneCommandExecute()
        {
            this.CurrentProjectCompany.Evaluation = -1;
        }

        /// <summary>
        /// Guard against a null CurrentProjectCompany.
        /// </summary>
        private bool SetEvaluationMinusOneCommandCanExecute
        {
            get
            {
                return (this.CurrentProjectCompany != null);
            }
        }

        #endregion //SetEvaluationMinusOneCommand

        #region SetEvaluationNeutralCommand

        private ICommand setEvaluationNeutralCommand;

        public ICommand SetEvaluationNeutralCommand
        {
            get
            {
                if (setEvaluationNeutralCommand == null)
                {
                    // Cached like the other rating commands.
                    setEvaluationNeutralCommand = new ActionCommand(
                        param => { this.SetEvaluationNeutralCommandExecute(); },
                        param => { return this.SetEvaluationNeutralCommandCanExecute; });
                }
                return setEvaluationNeutralCommand;
            }
        }

        /// <summary>
        /// Writes 0, the middle of the -2..2 range; this resets any earlier positive or negative
        /// rating.
        /// </summary>
        private void SetEvaluationNeutralCommandExecute()
        {
            this.CurrentProjectCompany.Evaluation = 0;
        }

        /// <summary>
        /// Requires a selected company.
        /// </summary>
        private bool SetEvaluationNeutralCommandCanExecute
        {
            get
            {
                return (this.CurrentProjectCompany != null);
            }
        }

        #endregion //SetEvaluationNeutralCommand

        #region SetEvaluationPlusOneCommand

        private ICommand setEvaluationPlusOneCommand;

        public ICommand SetEvaluationPlusOneCommand
        {
            get
            {
                if (setEvaluationPlusOneCommand == null)
                {
                    // Cached, with the same selection-based predicate.
                    setEvaluationPlusOneCommand = new ActionCommand(
                        param => { this.SetEvaluationPlusOneCommandExecute(); },
                        param => { return this.SetEvaluationPlusOneCommandCanExecute; });
                }
                return setEvaluationPlusOneCommand;
            }
        }

        /// <summary>
        /// Writes 1, one step above neutral.
        /// </summary>
        private void SetEvaluationPlusOneCommandExecute()
        {
            this.CurrentProjectCompany.Evaluation = 1;
        }

        /// <summary>
        /// Enabled only with a selection.
        /// </summary>
        private bool SetEvaluationPlusOneCommandCanExecute
        {
            get
            {
                return (this.CurrentProjectCompany != null);
            }
        }

        #endregion //SetEvaluationPlusOneCommand

        #region SetEvaluationPlusTwoCommand

        private ICommand setEvaluationPlusTwoCommand;

        public ICommand SetEvaluationPlusTwoCommand
        {
            get
            {
                if (setEvaluationPlusTwoCommand == null)
                {
                    // Last of the five rating commands, built on first read.
                    setEvaluationPlusTwoCommand = new ActionCommand(
                        param => { this.SetEvaluationPlusTwoCommandExecute(); },
                        param => { return this.SetEvaluationPlusTwoCommandCanExecute; });
                }
                return setEvaluationPlusTwoCommand;
            }
        }

        /// <summary>
        /// Writes the highest step, 2.
        /// </summary>
        private void SetEvaluationPlusTwoCommandExecute()
        {
            this.CurrentProjectCompany.Evaluation = 2;
        }

        /// <summary>
        /// Same guard as the other four ratings.
        /// </summary>
        private bool SetEvaluationPlusTwoCommandCanExecute
        {
            get
            {
                return (this.CurrentProjectCompany != null);
            }
        }
        #endregion //SetEvaluationPlusTwoCommand
    }
}
