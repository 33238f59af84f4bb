/*
 * Shows one company's certificates and lets the user add, edit or delete them, each through a
 * modal dialog that shares the controller passed in. The certificate list is read from the
 * controller once, on first access, and is then kept in step by hand. An accepted add appends the
 * new certificate and selects it. A confirmed delete removes the certificate from the list. Add
 * needs a company, and edit and delete need a selected certificate.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CMS.Controllers.Addresses;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Addresses {
    /// <summary>
    /// Dialog view model for one company's certificates. It adds, edits and deletes them through
    /// the controller it is given, and saves each change at once.
    /// </summary>
    public class CompanyCertificatesViewModel : ViewModel {
        #region [Var's]
        /// <summary>
        /// Passed on to every certificate dialog opened here, so the dialog's work and the
        /// SaveChanges calls in this class go through the same controller.
        /// </summary>
        private readonly AddressesController manager;
        /// <summary>
        /// Null until CompanyCertificates is first read.
        /// </summary>
        private ObservableCollection<Certificate> companyCertificates;
        private Certificate currentCompanyCertificate;
        #endregion

        #region [Constructors]
        public CompanyCertificatesViewModel(AddressesController manager, Company company) {
            this.manager = manager;
            CurrentCompany = company;
            // Add only needs the company given at construction; edit and delete wait for a
            // selection.
            AddCompanyCertificateCommand = new ActionCommand(param => AddCompanyCertificateCommandExecute(), param => CurrentCompany != null);
            EditCompanyCertificateCommand = new ActionCommand(param => EditCompanyCertificateCommandExecute(), param => CurrentCompanyCertificate != null);
            DeleteCompanyCertificateCommand = new ActionCommand(param => DeleteCompanyCertificateCommandExecute(), param => CurrentCompanyCertificate != null);
        }
        #endregion

        #region [ViewModelProperties]
        public Company CurrentCompany { get; }

        /// <summary>
        /// Filled from the controller on the first read only. Later reads return the same
        /// collection, which changes only through the add and delete commands below, so
        /// certificates stored by other means are not read again.
        /// </summary>
        public ObservableCollection<Certificate> CompanyCertificates => companyCertificates ??= new ObservableCollection<Certificate>(manager.GetCompanyCertificates(CurrentCompany));

        public Certificate CurrentCompanyCertificate {
            get {
                return currentCompanyCertificate;
            }
            set {
                // Notifies only on a real change, so setting the same certificate again raises
                // nothing.
                if (currentCompanyCertificate != value) {
                    currentCompanyCertificate = value;
                    OnPropertyChanged(() => CurrentCompanyCertificate);
                }
            }
        }
        #endregion

        #region [AddCompanyCertificateCommand]
        public ICommand AddCompanyCertificateCommand { get; }
        /// <summary>
        /// Cancelling the new certificate's dialog deletes it again, with the attachments given
        /// there.
        /// </summary>
        private void AddCompanyCertificateCommandExecute() {
            // Created through the controller before the dialog opens, so the dialog works on a
            // real entity.
            var certificate = manager.AddCompanyCertificate(CurrentCompany);
            var vm = new CompanyCertificateViewModel(manager, certificate);
            // Only a true result counts as accepted; false and null both take the delete path.
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true) {
                CompanyCertificates.Add(certificate);
                CurrentCompanyCertificate = certificate;
            }
            else {
                manager.DeleteCompanyCertificate(certificate);
            }
            // Runs on both paths: after an accept it writes the new certificate, after a cancel it
            // writes its deletion.
            manager.SaveChanges();
        }
        #endregion

        #region [EditCompanyCertificateCommand]
        public ICommand EditCompanyCertificateCommand { get; }
        private void EditCompanyCertificateCommandExecute() {
            var vm = new CompanyCertificateViewModel(manager, CurrentCompanyCertificate);
            // The dialog result is ignored, so whatever the dialog left on the certificate is
            // saved in either case.
            ViewFactory.Instance.CreateView(vm, true).ShowDialog();
            manager.SaveChanges();
        }
        #endregion

        #region [DeleteCompanyCertificateCommand]
        public ICommand DeleteCompanyCertificateCommand { get; }
        private void DeleteCompanyCertificateCommandExecute() {
            // Only an explicit yes goes on; any other answer leaves the certificate untouched.
            if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteCertificateQuestion, MessageType.Question, false) == true) {
                // Taken once so that the delete and the list removal act on the same certificate.
                var certificate = CurrentCompanyCertificate;
                manager.DeleteCompanyCertificate(certificate);
                manager.SaveChanges();
                // The list entry is removed last, after the deletion has been written.
                CompanyCertificates.Remove(certificate);
            }
        }
        #endregion
    }
}
