/*
 * Wraps one company certificate for a view and offers one command, which opens a modal attachments
 * dialog for that certificate. The controller passed in is handed on to the attachments view
 * model. Changes are saved once that dialog closes, whatever its result.
 */
using System.Windows.Input;
using CMS.Controllers;
using CMS.Controllers.Addresses;
using CMS.Model;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Addresses {
    public class CompanyCertificateViewModel : ViewModel {
        #region [Var's]
        /// <summary>
        /// Controller supplied by the caller and only passed on to the attachments dialog here.
        /// </summary>
        private readonly AddressesController manager;
        #endregion

        #region [Constructors]
        public CompanyCertificateViewModel(AddressesController manager, Certificate certificate) {
            this.manager = manager;
            CompanyCertificate = certificate;

            // The command is enabled only while a certificate is set, as the CanExecute property
            // below checks.
            EditCompanyCertificateAttachmentsCommand = new ActionCommand(param => EditCompanyCertificateAttachmentsCommandExecute(), param => EditCompanyCertificateAttachmentsCommandCanExecute);
        }
        #endregion

        #region [ViewModelProperties]
        public Company CurrentCompany {
            get {
                // Read through the certificate on every access; with no certificate set this
                // access fails.
                return CompanyCertificate.Company;
            }
        }
        public Certificate CompanyCertificate { get; }
        #endregion

        #region [EditCompanyCertificateAttachmentsCommand]
        public ICommand EditCompanyCertificateAttachmentsCommand { get; }
        private void EditCompanyCertificateAttachmentsCommandExecute() {
            // SaveChanges runs after ShowDialog returns, whether the dialog was confirmed or not.
            // The using block disposes the attachments view model only after that save.
            using (var vm = new AttachmentsViewModel<Certificate, CertificateAttachment>(CompanyCertificate, manager)) {
                ViewFactory.Instance.CreateView(vm).ShowDialog();
                vm.SaveChanges();
            }
        }
        private bool EditCompanyCertificateAttachmentsCommandCanExecute {
            get {
                return CompanyCertificate != null;
            }
        }
        #endregion
    }
}
