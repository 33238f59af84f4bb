/*
 * Presents one opportunity point of contact and lets the user reassign it through a modal picker
 * built from the controller's current companies and employees. Only on confirmation are the
 * selected company and employee copied onto the contact passed as the command parameter, followed
 * by a change notification for PointOfContact.
 */
namespace CMS.ViewModels.Acquisition
{
    using CMS.Controllers;
    using CMS.Controllers.Acquisition;
    using CMS.Model;
    using CMS.ViewModels.General;
    using ES.Tools.Core.MVVM;
    using System.Windows.Input;

    /// <seealso cref="ES.Tools.Core.MVVM.ViewModel" />
    public class POCViewModel : ViewModel
    {
        private readonly AcquisitionController manager;

        public POCViewModel(AcquisitionController manager, IOpportunityPointOfContact pointOfContact)
        {
            this.manager = manager;

            this.PointOfContact = pointOfContact;

            this.SelectPOCCommand = new ActionCommand(param => this.SelectPOCCommandExecute(param), param => this.SelectPOCCommandCanExecute);
        }

        public IOpportunityPointOfContact PointOfContact { get; }

        public ICommand SelectPOCCommand { get; }

        #region Private Members

        private void SelectPOCCommandExecute(object param)
        {
            SelectEmployeesViewModel ciVM = new SelectEmployeesViewModel(this.manager.GetCompanies(), this.manager.GetEmployees(), false, true);
            // ShowDialog returns a nullable bool, and only a result of true applies the selection;
            // false or null leaves the contact untouched.
            bool? result = ES.Tools.Core.MVVM.ViewFactory.Instance.CreateView(ciVM, true).ShowDialog();
            if (result == true)
            {
                // A null or non-contact parameter makes the confirmed selection a no-op.
                IOpportunityPointOfContact oppPOC = param as IOpportunityPointOfContact;
                if (oppPOC != null)
                {
                    oppPOC.Company = ciVM.SelectedCompany;
                    oppPOC.Employee = ciVM.SelectedEmployee;
                    OnPropertyChanged(() => PointOfContact);
                }
            }
        }

        /// <summary>
        /// The command is always enabled.
        /// </summary>
        private bool SelectPOCCommandCanExecute => true;

        #endregion Private Members
    }
}
