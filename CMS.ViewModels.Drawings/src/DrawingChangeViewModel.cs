/*
 * Lets a user set or clear the employee responsible for a single drawing change. Two commands act
 * on the wrapped DrawingChange. One opens a modal picker listing the controller's companies and
 * employees for its ProjectID, then writes the chosen name into the change. The other sets that
 * name to null. Both are disabled without a change, and removal also needs an employee to be set.
 */
using System.Windows.Input;
using CMS.Controllers.Drawings;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Drawings
{
    /// <summary>
    /// View model for <see cref="DrawingChange"/>.
    /// </summary>
    public class DrawingChangeViewModel : ViewModel
    {
        /// <summary>
        /// Supplies the picker's companies and employees, both queried with the controller's own
        /// ProjectID.
        /// </summary>
        private readonly DrawingsController manager;

        private ICommand selectChangeCauserCommand;
        private ICommand removeChangeCauserCommand;

        public DrawingChangeViewModel(DrawingsController manager, DrawingChange drawingChange)
        {
            this.manager = manager;
            CurrentDrawingChange = drawingChange;
        }
        
        #region Properties

        public DrawingChange CurrentDrawingChange { get; }

        #endregion Properties

        #region Commands

        /// <summary>
        /// Gets the command for selecting an change causer.
        /// </summary>
        public ICommand SelectChangeCauserCommand
        {
            get
            {
                // Created once on first access and cached, so every binding gets the same command
                // instance.
                if (selectChangeCauserCommand == null)
                {
                    selectChangeCauserCommand = new ActionCommand(
                        param => SelectChangeCauserCommandExecute(),
                        param => SelectChangeCauserCommandCanExecute);
                }

                return selectChangeCauserCommand;
            }
        }

        private void SelectChangeCauserCommandExecute()
        {
            var viewModel = new SelectEmployeesViewModel(manager.GetCompanies(manager.ProjectID), manager.GetEmployees(manager.ProjectID));
            var view = ViewFactory.Instance.CreateView(viewModel, true);

            // Any dialog result other than true, or no selection, leaves the current employee
            // unchanged.
            if (view.ShowDialog() == true && viewModel.SelectedEmployee != null)
            {
                // Only the employee's name string is stored on the change, not the employee
                // object.
                CurrentDrawingChange.Employee = viewModel.SelectedEmployee.Name;
            }
        }

        private bool SelectChangeCauserCommandCanExecute => CurrentDrawingChange != null;


        /// <summary>
        /// Gets the command for deleting a change causer.
        /// </summary>
        public ICommand RemoveChangeCauserCommand
        {
            get
            {
                if (removeChangeCauserCommand == null)
                {
                    removeChangeCauserCommand = new ActionCommand(
                        param => RemoveChangeCauserCommandExecute(),
                        param => RemoveChangeCauserCommandCanExecute);
                }

                return removeChangeCauserCommand;
            }
        }

        private void RemoveChangeCauserCommandExecute()
        {
            CurrentDrawingChange.Employee = null;
        }

        /// <summary>
        /// Keeps removal disabled when nothing is assigned; for example, Employee == null gives
        /// false.
        /// </summary>
        private bool RemoveChangeCauserCommandCanExecute => CurrentDrawingChange != null && CurrentDrawingChange.Employee != null;
        #endregion Commands
    }
}
