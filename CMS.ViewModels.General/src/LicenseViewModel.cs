/*
 * Drives a license dialog with two commands: one requests a trial license from contact details,
 * and the other activates a license from a code and a company name. Each command runs its
 * controller call on a BackgroundWorker and sets IsBusy while the work is pending. On completion
 * it shows a message box and raises CloseWindow only on success. License holds the license
 * produced by the last successful call, and manager exposes the base controller as a
 * LicenseController.
 */
using CMS.Controllers;
using CMS.Controllers.License;
using CMS.DB;
using CMS.Model;
using ES.Tools.Core.MVVM;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using License = CMS.Model.License;

namespace CMS.ViewModels.General
{
    public class LicenseViewModel : DBViewModelBase<CMSContext>
    {
        #region Events

        /// <summary>
        /// Raised after a successful activation or trial request, so the hosting window can close
        /// itself.
        /// </summary>
        public event EventHandler CloseWindow;

        #endregion Events

        #region Constructors

        public LicenseViewModel() : base(new Controllers.License.LicenseController())
        {
            #region DTOs

            TrialLicenseDTO = new RequestLicenseDTO();
            LicenseDTO = new SyncLicenseDTO();
            // Prefilling the company means the activate command can enable as soon as a valid code
            // is typed, as long as the returned name is not blank.
            LicenseDTO.Company = this.manager.GetCompanyName();

            #endregion DTOs

            #region Commands

            // The can-execute delegates read the properties each time they are queried, so command
            // availability follows the current DTO contents. The command parameter is ignored.
            RequestTrialLicenseCommand = new ActionCommand((param) => RequestTrialLicenseCommandExecute(), (param) => RequestTrialLicenseCommandCanExecute);
            ActivateLicenseCommand = new ActionCommand((param) => ActivateLicenseCommandExecute(), (param) => ActivateLicenseCommandCanExecute);

            #endregion Commands

        }


        #endregion Constructors

        #region Properties

        public RequestLicenseDTO TrialLicenseDTO { get; }

        public SyncLicenseDTO LicenseDTO { get; }


        /// <summary>
        /// Stays null until a call succeeds. Activation assigns it inside the worker, while a trial
        /// result is assigned only in the completion handler after it has been checked.
        /// </summary>
        public License License { get; private set; } = null;

        #region Status

        private bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            private set
            {
                if (isBusy != value)
                {
                    isBusy = value;
                    OnPropertyChanged(() => this.IsBusy);
                }
            }
        }


        #endregion Status

        #endregion Properties

        #region Methods

        /// <summary>
        /// Hides the base member with a typed view. The "as" cast yields null if the base
        /// controller is of a different type.
        /// </summary>
        protected LicenseController manager
        {
            get
            {
                return base.manager as LicenseController;
            }
        }

        protected void OnCloseWindow()
        {
            if (CloseWindow != null)
            {
                CloseWindow(this, System.EventArgs.Empty);
            }
        }

        #endregion Methods

        #region Commands

        #region ActivateLicense

        public ICommand ActivateLicenseCommand { get; }

        private void ActivateLicenseCommandExecute()
        {
            BackgroundWorker bwRequestTrial = new BackgroundWorker();
            bwRequestTrial.DoWork += new DoWorkEventHandler((sender, args) =>
            {
                // The activation result goes straight into License on the worker thread, so the
                // completion handler treats a null License as failure.
                License = manager.ActivateLicense(LicenseDTO);

            });

            bwRequestTrial.RunWorkerCompleted+= new RunWorkerCompletedEventHandler(
                    (sender, args) =>
                {
                    // IsBusy is cleared before the outcome is checked, so the busy state ends on
                    // both the success and the error path.
                    IsBusy = false;

                    if (License == null)
                    {
                        MessageBox.Show(ResX.CMS.MessageActivateLicenseError, ResX.CMS.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                    else
                    {
                        MessageBox.Show(ResX.CMS.MessageLicenseActivatedInformation, ResX.CMS.Information, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        OnCloseWindow();
                        return;
                    }


                });

            // IsBusy is set before the worker starts, so the busy state is visible before any
            // result can arrive.
            IsBusy = true;
            bwRequestTrial.RunWorkerAsync();
        }

        private bool ActivateLicenseCommandCanExecute
        {
            get
            {
                // Requires a non-blank code of exactly 15 characters and a non-blank company. For
                // example, a 14- or 16-character code keeps the command disabled.
                return LicenseDTO != null &&
                    !string.IsNullOrWhiteSpace(LicenseDTO.Code)&&
                    LicenseDTO.Code.Length ==15 &&
                    !string.IsNullOrWhiteSpace(LicenseDTO.Company);
            }
        }


        #endregion ActivateLicense

        #region RequestTrialLicense

        public ICommand RequestTrialLicenseCommand { get; }

        private void RequestTrialLicenseCommandExecute()
        {
            BackgroundWorker bwRequestTrial = new BackgroundWorker();
            bwRequestTrial.DoWork += new DoWorkEventHandler((sender, args) =>
            {
                // The result is passed through args.Result instead of the shared property, so
                // License changes only after the completion handler accepts it.
                args.Result = manager.RequestTrialLicense(TrialLicenseDTO);

            });

            bwRequestTrial.RunWorkerCompleted
                += new RunWorkerCompletedEventHandler(
                    (sender, args) =>
                {
                    IsBusy = false;

                    // A result is accepted only if it is a License with an expiration date,
                    // because the success message formats that date. A null, another type or a
                    // license without a date shows the error message instead.
                    if (args.Result == null || !(args.Result is License) || (args.Result as License).ExpirationDate.HasValue == false)
                    {
                        MessageBox.Show(ResX.CMS.MessageTrialRequestError, ResX.CMS.Error, MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                    else
                    {
                        License = args.Result as License;
                        MessageBox.Show(String.Format(ResX.CMS.MessageTrialRequestedInformation,License.ExpirationDate.Value.ToShortDateString()), ResX.CMS.Information, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        OnCloseWindow();
                        return;
                    }


                });

            IsBusy = true;
            bwRequestTrial.RunWorkerAsync();
        }

        private bool RequestTrialLicenseCommandCanExecute
        {
            get
            {
                return TrialLicenseDTO != null &&
                    !string.IsNullOrWhiteSpace(TrialLicenseDTO.Company) &&
                    !string.IsNullOrWhiteSpace(TrialLicenseDTO.EmailAddress) &&
                    !string.IsNullOrWhiteSpace(TrialLicenseDTO.Name) &&
                    Regex.IsMatch(TrialLicenseDTO.EmailAddress, "^[_a-zA-Z0-9-]+(\\.[_a-zA-Z0-9-]+)*@[a-zA-Z0-9-]+(\\.[a-zA-Z0-9-]+)*\\.(([0-9]{1,3})|([a-zA-Z]{2,3})|(aero|coop|info|museum|name))$");
            }
        }

        #endregion RequestTrialLicense


        #endregion Commands
    }
}
