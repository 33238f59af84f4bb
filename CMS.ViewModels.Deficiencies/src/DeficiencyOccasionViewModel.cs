/*
 * Backs the dialog for one deficiency occasion, where the user adds and removes attendees and
 * distribution entries. Both add commands open an employee selection dialog filled with the
 * companies and employees of the occasion's project. Each chosen employee is then handed to the
 * shared controller, while the delete commands pass the selected entry to that controller. The
 * occasion is fixed at construction, and the current attendee and distribution selections raise
 * change notifications for binding. No SaveChanges call is made here, so saving is left to whoever
 * opened the dialog.
 */
using CMS.Controllers.Deficiencies;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System.Windows.Input;

namespace CMS.ViewModels.Deficiencies
{
    public class DeficiencyOccasionViewModel : ViewModel
    {
        /// <summary>
        /// The controller comes from the creator and is shared with it, so entries added or deleted
        /// here go through the same instance the occasion list later calls SaveChanges on.
        /// </summary>
        readonly DeficienciesController manager;
        private DeficiencyOccasionAttendee currentAttendee;
        private DeficiencyOccasionDistributionItem currentDistribution;

        private ICommand addAttendeeCommand;
        private ICommand deleteAttendeeCommand;
        private ICommand addDistributionCommand;
        private ICommand deleteDistributionCommand;

        #region Constructor
        public DeficiencyOccasionViewModel(DeficienciesController manager, DeficiencyOccasion occasion)
        {
            this.manager = manager;
            this.CurrentOccasion = occasion;
        }
        #endregion


        #region Bind properties
        /// <summary>
        /// Get-only and set once in the constructor, so the add commands' null check fails only
        /// when a null occasion was passed in.
        /// </summary>
        public DeficiencyOccasion CurrentOccasion { get; }
        public DeficiencyOccasionAttendee CurrentAttendee
        {
            get { return this.currentAttendee; }
            set
            {
                if (this.currentAttendee != value)
                {
                    this.currentAttendee = value;
                    // A notification is raised only when a different reference is assigned, so
                    // re-selecting the same attendee sends nothing.
                    this.OnPropertyChanged(() => this.CurrentAttendee);
                }
            }
        } 

        public DeficiencyOccasionDistributionItem CurrentDistribution
        {
            get { return this.currentDistribution; }
            set
            {
                if (this.currentDistribution != value)
                {
                    this.currentDistribution = value;
                    this.OnPropertyChanged(() => this.CurrentDistribution);
                }
            }
        }
        #endregion


        #region Commands

        #region AddAttendeeCommand
        public ICommand AddAttendeeCommand
        {
            get
            {
                // The command is created on first read and then cached, so every binding gets the
                // same instance; the can-execute lambda reads the property anew each time it is
                // queried.
                if (this.addAttendeeCommand == null)
                    this.addAttendeeCommand = new ActionCommand(param => this.AddAttendeeCommandExecute(), param => this.AddAttendeeCommandCanExecute);

                return this.addAttendeeCommand;
            }
        }
        private void AddAttendeeCommandExecute()
        {
            var projectId = this.CurrentOccasion.ProjectID;
            var empSelectViewModelContext = new SelectEmployeesViewModel(this.manager.GetCompanies(projectId), this.manager.GetEmployees(projectId), true, false);
            // Only a result equal to true leads to adding, so a cancelled selection dialog leaves
            // the occasion untouched.
            var result = ViewFactory.Instance.CreateView(empSelectViewModelContext, true).ShowDialog();
            if (result == true)
            {
                // Each selected employee becomes one attendee. After picking three,
                // CurrentAttendee rests on the third one added; an empty selection adds nothing
                // and keeps the previous selection.
                foreach (var employee in empSelectViewModelContext.SelectedEmployees)
                {
                    var addedOccAtt = this.manager.AddOccasionAttendee(this.CurrentOccasion, employee);
                    this.CurrentAttendee = addedOccAtt;
                }
            }
        }

        bool AddAttendeeCommandCanExecute
        {
            get
            {
                return this.CurrentOccasion != null;
            }
        }
        #endregion

        #region DeleteAttendeeCommand
        public ICommand DeleteAttendeeCommand
        {
            get
            {
                if (this.deleteAttendeeCommand == null)
                    this.deleteAttendeeCommand = new ActionCommand(param => this.DeleteAttendeeCommandExecute(), param => this.DeleteAttendeeCommandCanExecute);

                return this.deleteAttendeeCommand;
            }
        }

        private void DeleteAttendeeCommandExecute()
        {
            // The current selection is passed straight to the controller; the command is enabled
            // only while it is non-null.
            var currentAttendee = this.CurrentAttendee;
            this.manager.DeleteOccasionAttendee(currentAttendee);
        }

        bool DeleteAttendeeCommandCanExecute
        {
            get
            {
                // Deletion is enabled only while an attendee is selected.
                return this.CurrentAttendee != null;
            }
        }
        #endregion

        #region AddDistributionCommand
        public ICommand AddDistributionCommand
        {
            get
            {
                if (this.addDistributionCommand == null)
                    this.addDistributionCommand = new ActionCommand(param => this.AddDistributionCommandExecute(), param => this.AddDistributionCommandCanExecute);

                return this.addDistributionCommand;
            }
        }
        /// <summary>
        /// Follows the same flow as adding attendees, but each selected employee becomes a
        /// distribution item.
        /// </summary>
        private void AddDistributionCommandExecute()
        {
            var projectId = this.CurrentOccasion.ProjectID;
            var empSelectViewModelContext = new SelectEmployeesViewModel(this.manager.GetCompanies(projectId), this.manager.GetEmployees(projectId), true, false);
            var result = ViewFactory.Instance.CreateView(empSelectViewModelContext, true).ShowDialog();
            if (result == true)
            {
                foreach (var employee in empSelectViewModelContext.SelectedEmployees)
                {
                    var addedOccDist = this.manager.AddOccasionDistributionItem(this.CurrentOccasion, employee);
                    // After several employees are selected, CurrentDistribution ends on the last
                    // item added.
                    this.CurrentDistribution = addedOccDist;
                }
            }
        }

        bool AddDistributionCommandCanExecute
        {
            get
            {
                return this.CurrentOccasion != null;
            }
        }
        #endregion

        #region DeleteDistributionCommand
        public ICommand DeleteDistributionCommand
        {
            get
            {
                if (this.deleteDistributionCommand == null)
                    this.deleteDistributionCommand = new ActionCommand(param => this.DeleteDistributionCommandExecute(), param => this.DeleteDistributionCommandCanExecute);

                return this.deleteDistributionCommand;
            }
        }

        private void DeleteDistributionCommandExecute()
        {
            // The command is enabled only while a distribution item is selected, so the controller
            // receives a non-null item here.
            var currentDistribution = this.CurrentDistribution;
            this.manager.DeleteOccasionDistributionItem(currentDistribution);
        }

        bool DeleteDistributionCommandCanExecute
        {
            get
            {
                return this.CurrentDistribution != null;
            }
        }
        #endregion

        #endregion
    }
}
