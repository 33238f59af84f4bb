/*
 * Backs the detail view of a single employee. The constructor creates its own controller for the
 * session's user name, reads each edit permission from it once, loads the employee by id with its
 * details and builds every command. Those permission flags then gate the commands through their
 * CanExecute properties. Most commands open a modal dialog through the view factory with a child
 * view model for the same employee, and the project and certificate dialogs share this controller.
 * The photo is read on first access and cached until a change or removal clears the cache, while
 * the lookup lists are fetched from the controller on every read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using CMS.Controllers;
using CMS.Controllers.Addresses;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Addresses {
    public class EmployeeViewModel : ModuleViewModelBase<AddressesController> {
        #region [Var's]
        /// <summary>
        /// Cached photo. Null means it has not been read yet, so the getter asks the controller
        /// again.
        /// </summary>
        private BitmapSource currentEmployeeImage;
        /// <summary>
        /// The permission flags are read once in the constructor, so later changes to rights are
        /// not seen by this instance.
        /// </summary>
        private readonly bool canEditProjects;
        private readonly bool canEditEmployeeCertificates;
        private readonly bool canEditEmployeeData;
        private readonly bool canEditEmployeePrivateData;
        #endregion

        #region [Constructors]
        public EmployeeViewModel(int id)
            : base(new AddressesController(UserSession.Instance.UserName)) {
            CanEdit = manager.CanEdit();
            canEditProjects = manager.CanEditProjectAssignments();
            canEditEmployeeCertificates = manager.CanEditEmployeeCertificates();
            canEditEmployeeData = manager.CanEditEmployeeData();
            canEditEmployeePrivateData = manager.CanEditEmployeePrivateData();
            CurrentEmployee = manager.GetEmployee(id);
            // Details are loaded right after the employee is fetched, before any command or
            // binding reads them.
            manager.LoadEmployeeDetails(new List<Employee> { CurrentEmployee });
            EditEmployeeProjectsCommand = new ActionCommand(param => EditEmployeeProjectsCommandExecute(), param => EditEmployeeProjectsCommandCanExecute);
            EditEmployeeCertificatesCommand = new ActionCommand(param => EditEmployeeCertificatesCommandExecute(), param => EditEmployeeCertificatesCommandCanExecute);
            EditEmployeeDataCommand = new ActionCommand(param => EditEmployeeDataCommandExecute(), param => EditEmployeeDataCommandCanExecute);
            EditEmployeePrivateDataCommand = new ActionCommand(param => EditEmployeePrivateDataCommandExecute(), param => EditEmployeePrivateDataCommandCanExecute);
            ExportvCardCommand = new ActionCommand(param => ExportvCardCommandExecute(), param => ExportvCardCommandCanExecute);
            MoveEmployeeToCompanyCommand = new ActionCommand(param => MoveEmployeeToCompanyCommandExecute(), param => MoveEmployeeToCompanyCommandCanExecute);
            ChangeEmployeePhotoCommand = new ActionCommand(param => ChangeEmployeePhotoCommandExecute(), param => ChangeEmployeePhotoCommandCanExecute);
            RemoveEmployeePhotoCommand = new ActionCommand(param => RemoveEmployeePhotoCommandExecute(), param => RemoveEmployeePhotoCommandCanExecute);
            // Unlike the other commands, the link command hands the command parameter to both its
            // execute and its can-execute method.
            StartLinkCommand = new ActionCommand(param => StartLinkCommandExecute(param), param => StartLinkCommandCanExecute(param));            
        }
        #endregion

        #region [ViewModelProperties]
        public bool CanEdit { get; }
        public Employee CurrentEmployee { get; }
        /// <summary>
        /// Returns null when there is no employee. Otherwise the first read fetches the photo and
        /// later reads reuse it until a command clears the field. If the controller returns null,
        /// the next read fetches again.
        /// </summary>
        public BitmapSource CurrentEmployeeImage {
            get {
                if (CurrentEmployee == null) {
                    return null;
                }
                if (currentEmployeeImage == null) {
                    currentEmployeeImage = manager.GetEmployeePhoto(CurrentEmployee);
                }
                return currentEmployeeImage;
            }
        }
        /// <summary>
        /// Each read calls the controller again, and nothing is cached here; the same holds for the
        /// lists below.
        /// </summary>
        public List<Country> Countries {
            get {
                return manager.GetCountries();
            }
        }
        public List<Department> CompanyDepartments {
            get {
                // Uses the employee's current company, so an employee must be set.
                return manager.GetDepartments(CurrentEmployee.Company);
            }
        }
        public List<Language> Languages {
            get {
                return manager.GetLanguages();
            }
        }
        public List<string> EducationKinds {
            get {
                return manager.GetEducationKinds();
            }
        }
        public override ModuleType Module {
            get {
                return ModuleType.Addresses;
            }
        }
        #endregion

        #region [EditEmployeeProjectsCommand]
        public ICommand EditEmployeeProjectsCommand { get; }
        private void EditEmployeeProjectsCommandExecute() {
            // Shares this controller with the dialog. The dialog result is ignored.
            var vm = new EmployeeProjectsViewModel(manager, CurrentEmployee);
            ViewFactory.Instance.CreateView(vm).ShowDialog();
        }
        private bool EditEmployeeProjectsCommandCanExecute {
            get {
                return canEditProjects && CurrentEmployee != null;
            }
        }
        #endregion

        #region [EditEmployeeCertificatesCommand]
        public ICommand EditEmployeeCertificatesCommand { get; }
        private void EditEmployeeCertificatesCommandExecute() {
            var vm = new EmployeeCertificatesViewModel(manager, CurrentEmployee);
            ViewFactory.Instance.CreateView(vm).ShowDialog();
        }
        private bool EditEmployeeCertificatesCommandCanExecute {
            get {
                return canEditEmployeeCertificates && CurrentEmployee != null;
            }
        }
        #endregion

        #region [EditEmployeeDataCommand]
        public ICommand EditEmployeeDataCommand { get; }
        private void EditEmployeeDataCommandExecute() {
            // The data dialog gets only the employee and no controller; the private data dialog
            // below works the same way.
            var vm = new EditEmployeeDataViewModel(CurrentEmployee);
            ViewFactory.Instance.CreateView(vm).ShowDialog();
        }
        private bool EditEmployeeDataCommandCanExecute {
            get {
                return canEditEmployeeData && CurrentEmployee != null;
            }
        }
        #endregion

        #region [EditEmployeePrivateDataCommand]
        public ICommand EditEmployeePrivateDataCommand { get; }
        private void EditEmployeePrivateDataCommandExecute() {
            var vm = new EditEmployeePrivateDataViewModel(CurrentEmployee);
            ViewFactory.Instance.CreateView(vm).ShowDialog();
        }
        private bool EditEmployeePrivateDataCommandCanExecute {
            get {
                // Private data needs both the general data permission and the private data
                // permission.
                return canEditEmployeeData && canEditEmployeePrivateData && CurrentEmployee != null;
            }
        }
        #endregion
        
        #region [ExportvCardCommand]
        public ICommand ExportvCardCommand { get; }
        private void ExportvCardCommandExecute() {
            // The information message appears only when the export reports success. A false return
            // shows nothing.
            if(VCardHelper.ExportVCard(CurrentEmployee)) {
                UserNotificationService.Instance.Notify(ResX.CMS.MessagevCardCreatedInfo, MessageType.Information, false);
            }
        }
        private bool ExportvCardCommandCanExecute {
            get {
                return CurrentEmployee != null;
            }
        }
        #endregion

        #region [MoveEmployeeToCompanyCommand]
        public ICommand MoveEmployeeToCompanyCommand { get; }
        private void MoveEmployeeToCompanyCommandExecute() {
            var companies = manager.GetCompanies();
            // The employee's own company is removed from the choices, so it cannot be picked as
            // the target.
            if (CurrentEmployee.Company != null) {
                companies.Remove(CurrentEmployee.Company);
            }
            // Two dialogs run in order: first the move options, then the target company.
            // Cancelling either one stops with no change.
            var moveEmployeeVM = new MoveEmployeeViewModel();
            bool? ok = ViewFactory.Instance.CreateView(moveEmployeeVM).ShowDialog();
            if (true == ok) {
                var vm = new SelectCompaniesViewModel(companies, false);
                ok = ViewFactory.Instance.CreateView(vm).ShowDialog();
                if (true == ok) {
                    if (vm.SelectedCompany != null) {
                        // On success, the change notification for CurrentEmployee makes bindings
                        // read the employee again. On failure an error message is shown.
                        if (manager.MoveEmployeeToCompany(CurrentEmployee, vm.SelectedCompany, moveEmployeeVM.MovingStrategy.Value, moveEmployeeVM.SetInactive)) {
                            OnPropertyChanged(() => CurrentEmployee);
                        }
                        else {
                            UserNotificationService.Instance.Notify(ResX.CMS.MessageMoveEmployeeError, MessageType.Error, false);
                        }
                    }
                }
            }
        }
        private bool MoveEmployeeToCompanyCommandCanExecute {
            get {
                // Moving depends on the general edit right rather than the data right.
                return CanEdit && CurrentEmployee != null;
            }
        }
        #endregion

        #region [ChangeEmployeePhotoCommand]
        public ICommand ChangeEmployeePhotoCommand { get; }
        private void ChangeEmployeePhotoCommandExecute() {
            var dlg = new OpenFileDialog();
            dlg.Title = ResX.CMS.PleaseSelectImage;
            // The filter holds three pairs of description and pattern, with every part separated
            // by a pipe.
            dlg.Filter = $"{ResX.CMS.JPEGFiles}|*.jpg|{ResX.CMS.PNGFiles}|*.png|{ResX.CMS.BMPFiles}|*.bmp";
            dlg.FilterIndex = 0;
            bool? result = dlg.ShowDialog();
            if (true == result) {
                manager.SetEmployeePhoto(CurrentEmployee, dlg.FileName);
                // After the photo is set, a null GUID is treated as a failed upload. An error is
                // shown and the cached image is kept.
                if (CurrentEmployee.GUID == null) {
                    UserNotificationService.Instance.Notify(ResX.CMS.MessageFileCouldNotBeUploaded, MessageType.Error, false);
                    return;
                }
                currentEmployeeImage = null; // Path changed so force reading new image again!
                OnPropertyChanged(() => CurrentEmployeeImage);
            }
        }
        private bool ChangeEmployeePhotoCommandCanExecute {
            get {
                return canEditEmployeeData && CurrentEmployee != null;
            }
        }
        #endregion

        #region [RemoveEmployeePhotoCommand]
        public ICommand RemoveEmployeePhotoCommand { get; }
        private void RemoveEmployeePhotoCommandExecute() {
            manager.DeleteEmployeePhoto(CurrentEmployee);
            currentEmployeeImage = null; // Path changed so force reading new image again!
            OnPropertyChanged(() => CurrentEmployeeImage);
        }
        private bool RemoveEmployeePhotoCommandCanExecute {
            get {
                // Removal is offered only when the employee has a GUID, the same value the change
                // command checks after an upload.
                return canEditEmployeeData && CurrentEmployee != null && CurrentEmployee.GUID != null;
            }
        }
        #endregion

        #region [StartLinkCommand]
        public ICommand StartLinkCommand { get; }
        private void StartLinkCommandExecute(object param) {
            try {
                // The parameter is not null here because CanExecute requires it. Its string form
                // is what gets tested.
                var data = param.ToString();
                if (string.IsNullOrWhiteSpace(data)) {
                    return;
                }
                // Email shape: letters, digits, underscores and dashes in dot-separated parts
                // before the @, then domain labels. The ending is 1 to 3 digits, a top level of 2
                // or 3 letters, or one of five listed longer names.
                string EmailExpression = @"^[_a-zA-Z0-9-]+(\.[_a-zA-Z0-9-]+)*@[a-zA-Z0-9-]+(\.[a-zA-Z0-9-]+)*\.(([0-9]{1,3})|([a-zA-Z]{2,3})|(aero|coop|info|museum|name))$";
                string WebLinkExpression = @"^(?i:(http\:\/\/|https\:\/\/)?([a-z0-9][a-z0-9\-]*\.)+[a-z0-9][a-z0-9\-]*(\/\S*)?$)";
                if (Regex.IsMatch(data, EmailExpression)) {
                    data = "mailto:" + data;
                }
                else if (Regex.IsMatch(data, WebLinkExpression)) {
                    // A link without a scheme gets http so the shell opens it as a web page.
                    if (!Regex.IsMatch(data, @"^(?i:https?\:\/\/)")) {
                        data = "http://" + data;
                    }
                }
                else {
                    // Text that matches neither pattern gets an error, and nothing is started.
                    UserNotificationService.Instance.Notify(ResX.CMS.MessageNoValidDataError, MessageType.Error, false);
                    return;
                }
                // Started through the shell, so a URL or mailto opens in its associated program.
                Process.Start(new ProcessStartInfo(data) { UseShellExecute = true });
            }
            catch (Exception ex) {
                // Any failure in the block, including one from Process.Start, is shown with its
                // message and not rethrown.
                UserNotificationService.Instance.Notify(ex.Message, MessageType.Error, false);
            }
        }
        private bool StartLinkCommandCanExecute(object param) {
            // Only null disables the command. Empty or blank strings pass here and are ignored
            // when it runs.
            return param != null;
        }
        #endregion
    }
}
