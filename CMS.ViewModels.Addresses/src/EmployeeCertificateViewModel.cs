/*
 * Presents one employee certificate for editing, together with lookup lists of education kinds and
 * certificate types taken from the controller. The employee is reached through the certificate
 * rather than stored separately. The attachments command opens a modal attachments editor on the
 * certificate and saves its changes once the dialog closes.
 */
using CMS.Controllers.Addresses;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ViewModels.General;
using CMS.WPF.MVVM;
using ES.Tools.Core.MVVM;
using System.Collections.Generic;

namespace CMS.ViewModels.Addresses {
    public class EmployeeCertificateViewModel : ViewModel {
        private readonly AddressesController manager;

        public EmployeeCertificateViewModel(AddressesController manager, EmployeeCertificate certificate) {
            this.manager = manager;
            EmployeeCertificate = certificate;
        }
        public Employee CurrentEmployee {
            get { return EmployeeCertificate.Employee; }
        }
        public EmployeeCertificate EmployeeCertificate { get; }
        /// <summary>
        /// Each read calls the controller again; nothing is cached here, so every binding refresh
        /// gets a new list.
        /// </summary>
        public List<string> EducationKinds {
            get {
                return manager.GetEducationKinds();
            }
        }

        /// <summary>
        /// Like EducationKinds, this asks the controller on every read.
        /// </summary>
        public List<CertificateType> CertificateTypes => manager.GetCertificateTypes();

        #region EditEmployeeCertificateAttachmentsCommand
        private System.Windows.Input.ICommand editEmployeeCertificateAttachmentsCommand;
        public System.Windows.Input.ICommand EditEmployeeCertificateAttachmentsCommand {
            get {
                if (editEmployeeCertificateAttachmentsCommand == null) {
                    editEmployeeCertificateAttachmentsCommand
                        = new ActionCommand(param => EditEmployeeCertificateAttachmentsCommandExecute(),
                                            param => EditEmployeeCertificateAttachmentsCommandCanExecute);
                }
                return editEmployeeCertificateAttachmentsCommand;
            }
        }
        void EditEmployeeCertificateAttachmentsCommandExecute() {
            // The using block disposes the attachments view model after saving, once the dialog
            // has closed.
            using (var vm = new AttachmentsViewModel<EmployeeCertificate, EmployeeCertificateAttachment>(EmployeeCertificate, manager)) {
                ViewFactory.Instance.CreateView(vm, true).ShowDialog();
                // SaveChanges runs whatever the dialog returns, since the ShowDialog result is not
                // checked.
                vm.SaveChanges();
            }
        }
        private bool EditEmployeeCertificateAttachmentsCommandCanExecute {
            get {
                // Enabled only when the constructor was given a certificate.
                return EmployeeCertificate != null;
            }
        }
        #endregion
    }
}
