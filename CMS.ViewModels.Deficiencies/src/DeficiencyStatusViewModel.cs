/*
 * Edits the status fields of a deficiency or of one of its causers in a validating dialog.
 * Construction stamps the item with the current time and with the company and name of the user
 * named by the controller, overwriting any earlier entry. A command lets the user pick another
 * company or employee through a selection dialog and rewrites the entered-by text from that
 * choice. Validate then refuses to continue while the status date is empty.
 */
using CMS.Controllers;
using CMS.Controllers.Deficiencies;
using CMS.Controllers.Users;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ViewModels.General;

using ES.Tools.Core.MVVM;

using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace CMS.ViewModels.Deficiencies
{
    public class DeficiencyStatusViewModel : ViewModel, IValidatingViewModel
    {
        #region members

        private readonly DeficienciesController manager;
        private List<DeficiencyStatus> statuses;
        #endregion

        #region constructors 
        public DeficiencyStatusViewModel(DeficienciesController manager, IDeficiency item)
        {
            // The command has no enabling condition, so the button is always available.
            SelectEmployeeCommand = new ActionCommand(param => SelectEmployeeCommandExecute(), param => SelectEmployeeCommandCanExecute);

            this.manager = manager;
            this.Item = item;
            // The users controller is disposed as soon as the lookup ends. The entered-by text
            // takes the form "Company - Employee".
            using (var userManager = new UsersController(UserSession.Instance.UserName))
            {
                var user = userManager.GetUser(manager.UserName);
                this.Item.StatusEnteredBy = user.Employee.Company.Name + " - " + user.Employee.Name;
                this.Item.StatusDate = DateTime.Now;
            }
        }

        #endregion

        #region properties 

        public IDeficiency Item { get; }
        /// <summary>
        /// The company field is shown only when the item is a causer entry; for any other
        /// IDeficiency it stays hidden.
        /// </summary>
        public bool CompanyVisible => this.Item is DeficiencyCauser;

        /// <summary>
        /// List of available statuses of Deficiencies
        /// </summary>
        public List<DeficiencyStatus> Statuses
        {
            get
            {
                if (statuses == null)
                {
                    statuses = manager.GetDeficiencyStatuses();
                }
                return statuses;
            }
        }

        #endregion


        #region commands

        public ICommand SelectEmployeeCommand { get;  }
        
        private void SelectEmployeeCommandExecute()
        {
            var viewmodel = new SelectEmployeesViewModel(this.manager.GetCompanies(manager.ProjectID), this.manager.GetEmployees(manager.ProjectID), false, true);

            var view = ViewFactory.Instance.CreateView(viewmodel, true);
            // If the dialog is cancelled or closed, ShowDialog does not return true, and the item
            // keeps its current entered-by text.
            if (view.ShowDialog() == true)
            {
                // A company alone gives its name, an employee alone gives the employee's name, and
                // both give "Company - Employee". If neither is chosen, StatusEnteredBy becomes an
                // empty string.
                var result = "";
                if (viewmodel.SelectedCompany != null)
                {
                    result = viewmodel.SelectedCompany.Name;
                }

                if (viewmodel.SelectedEmployee != null)
                {
                    if (!string.IsNullOrEmpty(result))
                    {
                        result += " - ";
                    }
                    result += viewmodel.SelectedEmployee.Name;
                }

                this.Item.StatusEnteredBy = result;
                // The notification is raised for Item as a whole, because StatusEnteredBy changed
                // on the item rather than on a property of this view model.
                OnPropertyChanged(() => Item);
            }
        }

        /// <summary>
        /// Always can execute
        /// </summary>
        private bool SelectEmployeeCommandCanExecute => true;

        #endregion

        #region IValidatingViewModel

        public bool Validate()
        {
            // The constructor fills StatusDate, so this fails only if the date was cleared
            // afterwards. The user sees the error before false is returned.
            if (this.Item.StatusDate == null)
            {
                UserNotificationService.Instance.Notify(ResX.CMS.MessageDateRequiredStop, MessageType.Error, false);
                return false;
            }
            return true;
        }

        #endregion


    }
}
