/*
 * Wraps one OpportunityItem and offers commands to set or clear its responsible employee. Select
 * opens a modal employee picker filled from the controller's companies and employees. It assigns
 * only when the dialog is confirmed and an Employee is chosen. Both commands raise a change
 * notification for CurrentItem so bindings re-read its values.
 */
using System.Windows;
using CMS.Controllers.Acquisition;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Acquisition
{
    public class OpportunityItemViewModel : ViewModel
    {
        private readonly AcquisitionController manager;
        public OpportunityItem CurrentItem { get; }
        
        /// <summary>
        /// Created on first read and cached, so every binding gets the same command instance.
        /// </summary>
        private System.Windows.Input.ICommand selectItemResponsibleCommand;
        public System.Windows.Input.ICommand SelectItemResponsibleCommand
        {
            get
            {
                if (selectItemResponsibleCommand == null)
                    selectItemResponsibleCommand = new ActionCommand(param => SelectItemResponsibleCommandExecute(), param => SelectItemResponsibleCommandCanExecute);

                return selectItemResponsibleCommand;
            }
        }

        private void SelectItemResponsibleCommandExecute()
        {
            var viewModel = new SelectEmployeesViewModel(manager.GetCompanies(), manager.GetEmployees());
            var win = ViewFactory.Instance.CreateView(viewModel, true);
            // ShowDialog returns a nullable bool, and == true rejects both false and null. The
            // pattern match rejects a null or non-Employee selection, leaving the current employee
            // unchanged.
            if (win.ShowDialog() == true && viewModel.SelectedEmployee is Employee user)
            {
                CurrentItem.Employee = user;
                // The notification names CurrentItem itself because its reference does not change;
                // bindings re-read it and see the new Employee.
                OnPropertyChanged(() => CurrentItem);
            }
        }

        private bool SelectItemResponsibleCommandCanExecute
        {
            get
            {
                return CurrentItem != null;
            }
        }
        
        private System.Windows.Input.ICommand removeItemResponsibleCommand;
        public System.Windows.Input.ICommand RemoveItemResponsibleCommand
        {
            get
            {
                if (removeItemResponsibleCommand == null)
                    removeItemResponsibleCommand = new ActionCommand(param => RemoveItemResponsibleCommandExecute(), param => RemoveItemResponsibleCommandCanExecute);

                return removeItemResponsibleCommand;
            }
        }

        private void RemoveItemResponsibleCommandExecute()
        {
            CurrentItem.Employee = null;
            OnPropertyChanged(() => CurrentItem);
        }

        /// <summary>
        /// Disabled when no item is wrapped or no employee is assigned, so removal never runs on an
        /// empty slot.
        /// </summary>
        private bool RemoveItemResponsibleCommandCanExecute
        {
            get
            {
                return CurrentItem != null && CurrentItem.Employee != null;
            }
        }

        public OpportunityItemViewModel(AcquisitionController manager, OpportunityItem item)
        {
            this.manager = manager;
            CurrentItem = item;
        }
    }
}
