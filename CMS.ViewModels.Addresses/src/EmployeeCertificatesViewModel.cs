/*
 * Manages the certificate list of one employee in a dialog. The list is loaded from the controller
 * on first access, and the add, edit and delete commands act on both the controller and the bound
 * collection. Adding creates the certificate through the controller first and then opens an edit
 * dialog. Confirming keeps and selects the new certificate, while any other result deletes it
 * again. Deleting asks the user for confirmation before anything is removed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CMS.Controllers.Addresses;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Addresses {
    public class EmployeeCertificatesViewModel : ViewModel {
        #region [Var's]
        /// <summary>
        /// Controller from the caller, used to load, create and delete certificates and passed on
        /// to the dialog for a single certificate.
        /// </summary>
        private readonly AddressesController manager;
        /// <summary>
        /// Null until EmployeeCertificates is first read, and it stays null when there is no
        /// employee.
        /// </summary>
        private ObservableCollection<EmployeeCertificate> employeeCertificates;
        private EmployeeCertificate currentEmployeeCertificate;
        #endregion

        #region [Constructors]
        public EmployeeCertificatesViewModel(AddressesController manager, Employee employee) {
            this.manager = manager;
            CurrentEmployee = employee;
            // Details are loaded in the constructor, so they are in place before the certificate
            // list is first read.
            manager.LoadEmployeeDetails(new List<Employee> { employee });
        }
        #endregion

        #region [ViewModelProperties]
        public Employee CurrentEmployee { get; }
        public ObservableCollection<EmployeeCertificate> EmployeeCertificates {
            get {
                // Loaded only once. Later reads return the same collection, so it changes only
                // through its own Add and Remove calls below.
                if (employeeCertificates == null) {
                    if (CurrentEmployee != null) {
                        employeeCertificates = new ObservableCollection<EmployeeCertificate>(manager.GetEmployeeCertificates(CurrentEmployee));
                    }
                    // The selection is cleared on the first load, and also when no employee is
                    // set, in which case the property returns null.
                    CurrentEmployeeCertificate = null;
                }
                return employeeCertificates;
            }
        }
        public EmployeeCertificate CurrentEmployeeCertificate {
            get {
                return currentEmployeeCertificate;
            }

            set {
                if (currentEmployeeCertificate != value) {
                    currentEmployeeCertificate = value;
                    OnPropertyChanged(() => CurrentEmployeeCertificate);
                }
            }
        }
        #endregion

        #region [AddEmployeeCertificateCommand]
        private ICommand addEmployeeCertificateCommand;
        public ICommand AddEmployeeCertificateCommand {
            get {
                // The command is built on the first read of the property and reused after that.
                if (addEmployeeCertificateCommand == null) {
                    addEmployeeCertificateCommand = new ActionCommand(param => AddEmployeeCertificateCommandExecute(), param => AddEmployeeCertificateCommandCanExecute);
                }
                return addEmployeeCertificateCommand;
            }
        }
        private void AddEmployeeCertificateCommandExecute() {
            // The controller may return null, and then nothing else happens.
            var newCertificate = manager.AddEmployeeCertificate(CurrentEmployee);
            if (newCertificate != null) {
                var vm = new EmployeeCertificateViewModel(manager, newCertificate);
                bool? ok = ViewFactory.Instance.CreateView(vm).ShowDialog();
                // ShowDialog returns a nullable bool, and only an explicit true counts as
                // confirmed; false and null both take the else branch.
                if (true == ok) {
                    EmployeeCertificates.Add(newCertificate);
                    CurrentEmployeeCertificate = newCertificate;
                }
                else {
                    // The new certificate is deleted through the controller, so a cancelled add
                    // leaves no record behind.
                    manager.DeleteEmployeeCertificate(newCertificate);
                    EmployeeCertificates.Remove(newCertificate);
                }
            }
        }
        private bool AddEmployeeCertificateCommandCanExecute {
            get {
                return CurrentEmployee != null;
            }
        }
        #endregion

        #region [DeleteEmployeeCertificateCommand]
        private ICommand deleteEmployeeCertificateCommand;
        public ICommand DeleteEmployeeCertificateCommand {
            get {
                if (deleteEmployeeCertificateCommand == null) {
                    deleteEmployeeCertificateCommand = new ActionCommand(param => DeleteEmployeeCertificateCommandExecute(), param => DeleteEmployeeCertificateCommandCanExecute);
                }
                return deleteEmployeeCertificateCommand;
            }
        }
        private void DeleteEmployeeCertificateCommandExecute() {
            // Only an explicit yes deletes. The selection is copied first, and that same object is
            // passed to the controller and removed from the bound list.
            bool? ok = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteCertificateQuestion, MessageType.Question, false);
            if (true == ok) {
                var employeeCertificate = CurrentEmployeeCertificate;
                manager.DeleteEmployeeCertificate(employeeCertificate);
                EmployeeCertificates.Remove(employeeCertificate);
            }
        }
        /// <summary>
        /// Delete and edit are enabled only while a certificate is selected.
        /// </summary>
        private bool DeleteEmployeeCertificateCommandCanExecute {
            get {
                return CurrentEmployeeCertificate != null;
            }
        }
        #endregion

        #region [EditEmployeeCertificateCommand]
        private ICommand editEmployeeCertificateCommand;
        public ICommand EditEmployeeCertificateCommand {
            get {
                if (editEmployeeCertificateCommand == null) {
                    editEmployeeCertificateCommand = new ActionCommand(param => EditEmployeeCertificateCommandExecute(), param => EditEmployeeCertificateCommandCanExecute);
                }
                return editEmployeeCertificateCommand;
            }
        }
        private void EditEmployeeCertificateCommandExecute() {
            // The edit dialog works on the selected certificate object itself. Its result is
            // ignored and the list is not reloaded.
            var vm = new EmployeeCertificateViewModel(manager, CurrentEmployeeCertificate);
            ViewFactory.Instance.CreateView(vm).ShowDialog();
        }
        private bool EditEmployeeCertificateCommandCanExecute {
            get {
                return CurrentEmployeeCertificate != null;
            }
        }
        #endregion
    }
}
