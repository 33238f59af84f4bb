/*
 * Edits the departments of one company through dialogs, keeping an observable list in step with
 * the controller. The list is fetched from the controller the first time CompanyDepartments is
 * read. Add opens a text-entry dialog, has the controller create the department, then adds and
 * selects it. Delete asks a yes/no question before removing the selected department through the
 * controller and from the list. Edit renames the selected department in place. Delete and edit are
 * enabled only while a department is selected.
 */
using CMS.Controllers.Addresses;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using System.Collections.ObjectModel;

namespace CMS.ViewModels.Addresses {
    public class EditDepartmentsViewModel : ViewModel {
        private readonly AddressesController manager;
        private readonly Company company;
        private Department currentCompanyDepartment;
        private ObservableCollection<Department> companyDepartments;

        /// <summary>
        /// Nothing is loaded here; the department list is fetched on first read of
        /// CompanyDepartments.
        /// </summary>
        public EditDepartmentsViewModel(AddressesController manager, Company company) {
            this.company = company;
            this.manager = manager;
        }

        public ObservableCollection<Department> CompanyDepartments {
            get {
                if (companyDepartments == null) {
                    companyDepartments = new ObservableCollection<Department>(manager.GetDepartments(company));
                    // Clearing the selection on first load means the new list starts with no
                    // department selected; a change notice is raised only if one had been set
                    // before.
                    CurrentCompanyDepartment = null;
                }
                return companyDepartments;
            }
        }

        public Department CurrentCompanyDepartment {
            get {
                return currentCompanyDepartment;
            }
            set {
                if (currentCompanyDepartment != value) {
                    currentCompanyDepartment = value;
                    OnPropertyChanged(() => CurrentCompanyDepartment);
                }
            }
        }

        #region Command AddCompanyDepartment
        private System.Windows.Input.ICommand addCompanyDepartmentCommand;
        public System.Windows.Input.ICommand AddCompanyDepartmentCommand {
            get {
                if (addCompanyDepartmentCommand == null) {
                    // Created on first read and cached, so every binding gets the same command
                    // instance; the other commands in this class follow the same pattern.
                    addCompanyDepartmentCommand = new ActionCommand(param => AddCompanyDepartmentCommandExecute(),
                                                                param => AddCompanyDepartmentCommandCanExecute);
                }
                return addCompanyDepartmentCommand;
            }
        }
        private void AddCompanyDepartmentCommandExecute() {
            var vm = new GetTextViewModel(ResX.CMS.PleaseEnterDepartmentName, ResX.CMS.Department, null);
            var res = ViewFactory.Instance.CreateView(vm, true).ShowDialog();
            // ShowDialog returns a nullable bool, so comparing with true skips both false and
            // null, meaning a cancelled or closed dialog adds nothing.
            if (res == true) {
                // The controller builds and returns the new department; that same instance goes
                // into the list and becomes the selection, so the view shows and highlights it.
                var d = manager.AddDepartment(company, vm.Text);
                CompanyDepartments.Add(d);
                CurrentCompanyDepartment = d;
            }
        }
        private bool AddCompanyDepartmentCommandCanExecute {
            // Always true, so adding is never disabled.
            get { return true; }
        }
        #endregion

        #region Command DeleteCompanyDepartment
        private System.Windows.Input.ICommand deleteCompanyDepartmentCommand;
        public System.Windows.Input.ICommand DeleteCompanyDepartmentCommand {
            get {
                if (deleteCompanyDepartmentCommand == null) {
                    deleteCompanyDepartmentCommand = new ActionCommand(param => DeleteCompanyDepartmentCommandExecute(),
                                                               param => DeleteCompanyDepartmentCommandCanExecute);
                }
                return deleteCompanyDepartmentCommand;
            }
        }
        private void DeleteCompanyDepartmentCommandExecute() {
            var res = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteDepartmentQuestion, MessageType.QuestionYesNo, false);
            if (res == true) {
                // The selected department is read once, so the controller and the list both act on
                // the same instance; the selection itself is not cleared here.
                var d = CurrentCompanyDepartment;
                manager.DeleteDepartment(d);
                CompanyDepartments.Remove(d);
            }
        }
        private bool DeleteCompanyDepartmentCommandCanExecute {
            get {
                // Execute dereferences the selection, so the command stays disabled while nothing
                // is selected.
                return CurrentCompanyDepartment != null;
            }
        }
        #endregion

        #region Command EditCompanyDepartmentCommand
        private System.Windows.Input.ICommand editCompanyDepartmentCommand;
        public System.Windows.Input.ICommand EditCompanyDepartmentCommand {
            get {
                if (editCompanyDepartmentCommand == null) {
                    editCompanyDepartmentCommand = new ActionCommand(param => EditCompanyDepartmentCommandExecute(),
                                                                param => EditCompanyDepartmentCommandCanExecute);
                }
                return editCompanyDepartmentCommand;
            }
        }
        private void EditCompanyDepartmentCommandExecute() {
            // The dialog starts out holding the department's ToString text.
            var vm = new GetTextViewModel(ResX.CMS.EditDepartment, ResX.CMS.Department, CurrentCompanyDepartment.ToString());
            var res = ViewFactory.Instance.CreateView(vm, true).ShowDialog();
            if (res == true) {
                // Only the Name on the in-memory department changes; no controller method is
                // called here.
                CurrentCompanyDepartment.Name = vm.Text;
            }
        }
        private bool EditCompanyDepartmentCommandCanExecute {
            get {
                return CurrentCompanyDepartment != null;
            }
        }
        #endregion
    }
}
