/*
 * View model for a wizard that turns one report template into a letter for each selected company
 * named as a causer of the given deficiencies, and either saves each letter as a PDF in a chosen
 * folder or emails it. The first page picks a report, filtered to serial-letter data types, and a
 * letter text. The second page picks companies from the causers gathered over all deficiencies.
 * Each change to that selection rebuilds the per-company status list in ReportsFinished.
 * StartWizardCommand then walks that list, registers company-specific data through PrepareReport,
 * prepares the report, exports it and sets each status's Completed flag.
 */
using CMS.Controllers;
using CMS.Controllers.Deficiencies;
using CMS.Controllers.Emails;
using CMS.Controllers.Projects;
using CMS.Controllers.Reports;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.Tools.Net;
using CMS.ViewModels.Emails;
using ES.Tools.Core.MVVM;
using FastReport.Export.Pdf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using ReportTemplate = CMS.Controllers.Reports.DTO.ReportTemplate;

namespace CMS.ViewModels.Deficiencies
{
    public class SerialLetterWizardViewModel : ES.Tools.Core.MVVM.ViewModel
    {
        private readonly DeficienciesController manager;
        /// <summary>
        /// Built once with no company and no letter; in this class it is only used to test which
        /// report data types count as serial letters.
        /// </summary>
        private readonly DeficienciesLetterReportController reportManager;
        private readonly List<Deficiency> deficiencies;
        private List<Report> reports;
        private Report selectedReport;
        /// <summary>
        /// Letter texts offered on page one; the chosen one is handed to every per-company
        /// controller in PrepareReport.
        /// </summary>
        private List<ProjectLetter> serialLetters;
        private ProjectLetter selectedSerialLetter;
        private ObservableCollection<WizardCompanyModel> selectedCausers;
        /// <summary>
        /// Cache of one status entry per selected causer; it is set back to null whenever the
        /// selection changes so it is rebuilt on the next read.
        /// </summary>
        private List<LetterStatusModel> reportsFinished;
        private string emailSubject;
        private string emailBody;

        public SerialLetterWizardViewModel(DeficienciesController manager, List<Deficiency> deficiencies)
        {
            this.manager = manager;
            this.reportManager = new DeficienciesLetterReportController(manager, deficiencies, null, null);
            this.deficiencies = deficiencies;
            // Saving to a folder is the default mode; when this is false the wizard sends emails
            // instead and no folder dialog is shown.
            this.SaveLetters = true;

            // Load email body
            using (var emailController = new EmailController(UserSession.Instance.UserName))
            {
                var signature = emailController.GetSignature();
                // Without a signature EmailBody stays null. With one, a leading line break leaves
                // an empty first line above the signature for the user's text.
                if (!string.IsNullOrWhiteSpace(signature))
                {
                    this.EmailBody = "<br />" + signature;
                }
                this.StartWizardCommand = new ActionCommand((param) => this.StartWizardCommandExecute(), (param) => this.StartWizardCommandCanExecute);
            }
        }

        #region Properties

        public bool SaveLetters { get; set; }

        /// <summary>
        /// The casts to object make these plain reference checks, so no overloaded equality on
        /// Report or ProjectLetter is used.
        /// </summary>
        public bool CanFinishPage1 => (object)this.SelectedReport != null && (object)this.SelectedSerialLetter != null;
        public bool CanFinishPage2 => this.SelectedCausers.Count > 0;

        public List<Report> Reports
        {
            get
            {
                // Filled on first read and cached for the life of the view model, so reports added
                // later are not picked up.
                if (this.reports == null)
                {
                    this.reports = new List<Report>();
                    var reportList = this.manager.GetReports();

                    foreach (var report in reportList)
                    {
                        var reportDataType = ReportsHelper.GetReportDataType(report);
                        if (reportManager.IsSerialLetterDataType(reportDataType))
                        {
                            this.reports.Add(report);
                        }
                    }

                    // Sorted by name with string.Compare, which is culture-sensitive and puts null
                    // names first.
                    this.reports.Sort((x, y) => string.Compare(x.Name, y.Name));
                }

                return this.reports;
            }
        }

        public Report SelectedReport
        {
            get
            {
                return this.selectedReport;
            }
            set
            {
                // Reference comparison; setting the same instance again raises no notifications.
                // CanFinishPage1 is raised too because it depends on this value.
                if ((object)this.selectedReport != (object)value)
                {
                    this.selectedReport = value;
                    this.OnPropertyChanged(() => this.SelectedReport);
                    this.OnPropertyChanged(() => this.CanFinishPage1);
                }
            }
        }

        public List<ProjectLetter> SerialLetters
        {
            get
            {
                if (this.serialLetters == null)
                {
                    // The list returned by GetLetters is sorted in place and then cached.
                    this.serialLetters = this.manager.GetLetters();
                    this.serialLetters.Sort((x, y) => string.Compare(x.Name, y.Name));
                }

                return this.serialLetters;
            }
        }

        public ProjectLetter SelectedSerialLetter
        {
            get
            {
                return this.selectedSerialLetter;
            }
            set
            {
                if ((object)this.selectedSerialLetter != (object)value)
                {
                    this.selectedSerialLetter = value;
                    this.OnPropertyChanged(() => this.SelectedSerialLetter);
                    this.OnPropertyChanged(() => this.CanFinishPage1);
                }
            }
        }

        /// <summary>
        /// Rebuilt on every read, so each read returns new WizardCompanyModel instances rather than
        /// the ones already held in SelectedCausers. Deficiencies counts causer entries: if
        /// deficiency A lists companies X and Y and deficiency B lists X, the result is X with 2
        /// and Y with 1.
        /// </summary>
        public List<WizardCompanyModel> Causers
        {
            get
            {
                var causers = new List<WizardCompanyModel>();
                foreach (var deficiency in this.deficiencies)
                {
                    foreach (var causer in deficiency.Causers)
                    {
                        // Companies are matched by reference, so two distinct Company objects for
                        // the same firm give two rows.
                        if (!causers.Any(x => (object)x.Company == (object)causer.Company))
                        {
                            causers.Add(new WizardCompanyModel()
                            {
                                Company = causer.Company,
                                Deficiencies = 1
                            });
                        }
                        else
                        {
                            causers.First(x => (object)x.Company == (object)causer.Company).Deficiencies++;
                        }
                    }
                }

                return causers;
            }
        }

        public ObservableCollection<WizardCompanyModel> SelectedCausers
        {
            get
            {
                if (this.selectedCausers == null)
                {
                    this.selectedCausers = new ObservableCollection<WizardCompanyModel>();
                    // Any add, remove or reset of the selection refreshes CanFinishPage2 and
                    // throws away the status list, so Completed flags from an earlier run are
                    // lost.
                    this.selectedCausers.CollectionChanged += (sender, e) =>
                    {
                        this.OnPropertyChanged(() => this.CanFinishPage2);
                        reportsFinished = null;
                        this.OnPropertyChanged(() => this.ReportsFinished);
                    };
                }

                return this.selectedCausers;
            }
        }

        public List<LetterStatusModel> ReportsFinished
        {
            get
            {
                if (this.reportsFinished == null)
                {
                    this.reportsFinished = new List<LetterStatusModel>();
                    // Entries follow selection order; a company selected twice gets two entries
                    // and two letters.
                    foreach (var causer in this.SelectedCausers)
                    {
                        this.reportsFinished.Add(new LetterStatusModel(causer.Company));
                    }
                }

                return this.reportsFinished;
            }
        }

        public string EmailSubject
        {
            get
            {
                return this.emailSubject;
            }
            set
            {
                if (this.emailSubject != value)
                {
                    this.emailSubject = value;
                    this.OnPropertyChanged(() => this.EmailSubject);
                }
            }
        }

        public string EmailBody
        {
            get
            {
                return this.emailBody;
            }
            set
            {
                if (this.emailBody != value)
                {
                    this.emailBody = value;
                    this.OnPropertyChanged(() => this.EmailBody);
                }
            }
        }

        public ICommand StartWizardCommand { get; }

        #endregion Properties

        private void StartWizardCommandExecute()
        {
            using (var folderBrowserDialog = new FolderBrowserDialog())
            {
                // The project is loaded only for its cost account, which becomes part of each file
                // name.
                var project = this.manager.GetProject(this.manager.ProjectID);
                var costAccount = project.CostAccount;

                folderBrowserDialog.Description = ResX.CMS.PleaseSelectFolder;

                // In email mode the dialog is never shown. Cancelling it ends the command before
                // any status is touched.
                if (this.SaveLetters && folderBrowserDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // Resets every flag first so that Completed reflects only this run.
                this.ReportsFinished.ForEach(x => x.Completed = false);

                foreach (var letterStatus in this.ReportsFinished)
                {
                    // A new FastReport instance per company keeps data registered for one company
                    // from carrying over to the next.
                    using (var fastReport = new FastReport.Report())
                    {
                        try
                        {
                            // In email mode a company without an address is reported and skipped;
                            // the remaining companies are still processed.
                            if (!this.SaveLetters && string.IsNullOrEmpty(letterStatus.Company.Email))
                            {
                                UserNotificationService.Instance.Notify(ResX.CMS.EmailAddressNotValid + Environment.NewLine + ResX.CMS.Company + ": " + letterStatus.Company.Name, MessageType.BAD, false);
                                continue;
                            }

                            // Data for Report
                            fastReport.LoadFromString(this.SelectedReport.Data);

                            // A failed preparation ends the whole command with return, not
                            // continue, so later companies are not processed and the completion
                            // message is not shown.
                            if (!PrepareReport(this.SelectedReport, fastReport, letterStatus.Company))
                            {
                                UserNotificationService.Instance.Notify(ResX.CMS.MessageReportPreparationError, MessageType.BAD, false);
                                return;
                            }

                            if (!fastReport.Prepare())
                            {
                                UserNotificationService.Instance.Notify(ResX.CMS.MessageReportPreparationError, MessageType.BAD, false);
                                return;
                            }

                            // The name is built from today's date (year, abbreviated month and
                            // day), the cost account, the report name and the company name.
                            // GetValidFileName is then applied to the whole string.
                            var fileName = Tools.SystemTools.IO.GetValidFileName(DateTime.Today.ToString("yyyy-MMM-dd") + " " + costAccount + " " + SelectedReport.Name + " " + letterStatus.Company.Name + ".pdf");
                            if (this.SaveLetters)
                            {
                                // The selected folder and file name are joined with a backslash.
                                var path = folderBrowserDialog.SelectedPath + "\\" + fileName;

                                if (File.Exists(path))
                                {
                                    // Only an explicit true answer allows an overwrite; any other
                                    // answer skips this company and leaves its Completed flag
                                    // false.
                                    var answer = UserNotificationService.Instance.Notify(string.Format(ResX.CMS.MessageOverwriteFileQuestion, Path.GetFileName(path)), MessageType.QUESTION, false);
                                    if (answer != true)
                                    {
                                        continue;
                                    }
                                }

                                // Reached only when there was no file or the user agreed, so the
                                // old file is removed before the export writes the new one.
                                if (File.Exists(path))
                                {
                                    File.Delete(path);
                                }

                                using (PDFExport pdfExport = new PDFExport())
                                {
                                    // Keeps the PDF viewer from opening once for every company.
                                    pdfExport.AllowOpenAfter = false;
                                    fastReport.Export(pdfExport, path);
                                    letterStatus.Completed = true;
                                }
                            }
                            else
                            {
                                using (PDFExport pdfExport = new PDFExport())
                                {
                                    pdfExport.AllowOpenAfter = false;

                                    using (MemoryStream stream = new MemoryStream())
                                    {
                                        // The PDF is rendered into memory; ToArray below copies
                                        // its bytes into the attachment.
                                        fastReport.Export(pdfExport, stream);

                                        using (var emailViewModel = new EmailViewModel(this.manager.ProjectID))
                                        {
                                            emailViewModel.Attachments.Add(new MailAttachment(stream.ToArray(), fileName));
                                            emailViewModel.To = letterStatus.Company.Email;
                                            emailViewModel.Subject = this.EmailSubject;
                                            emailViewModel.Body = this.EmailBody;
                                            // If the send command cannot run, the error is treated
                                            // as a server connection problem and the whole run
                                            // stops, leaving later companies untouched.
                                            if (emailViewModel.SendMailCommand.CanExecute(null))
                                            {
                                                emailViewModel.SendMailCommand.Execute(null);
                                            }
                                            else
                                            {
                                                UserNotificationService.Instance.Notify(ResX.CMS.MessageCannotConnectToEmailServerError, MessageType.BAD, false);
                                                return;
                                            }
                                        }
                                    }

                                    letterStatus.Completed = true;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            UserNotificationService.Instance.Notify(ex.Message, MessageType.BAD, false);
                            letterStatus.Completed = false;
                            continue;
                        }
                    }
                }

                // Shown once the loop finishes, including when some companies were skipped or
                // failed.
                UserNotificationService.Instance.Notify(ResX.CMS.MessageOperationCompleted, MessageType.GOOD, false);
            }
        }

        /// <summary>
        /// The start command is enabled only when at least one causer is selected, since
        /// ReportsFinished has one entry per selected causer.
        /// </summary>
        private bool StartWizardCommandCanExecute
        {
            get
            {
                // Validation
                if (this.ReportsFinished.Count == 0)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Returns false when no FastReport instance is given or when registering data throws. In
        /// the throwing case the exception message is shown here and the caller then shows its own
        /// preparation error.
        /// </summary>
        private bool PrepareReport(Report report, FastReport.Report fastReport, Model.Company company)
        {
            if ((object)fastReport == null)
                return false;

            try
            {
                // A separate controller per company and letter, so the data registered below
                // applies only to this company's letter.
                var letterReportController = new DeficienciesLetterReportController(manager, this.deficiencies, company, this.SelectedSerialLetter);

                // Report Logo
                if (letterReportController.ProjectLogoRequired(ReportsHelper.GetReportDataType(report)))
                {
                    using (var projectOptionsController = new ProjectOptionsController(manager.ProjectID, UserSession.Instance.UserName))
                    {
                        var reportTemplate = projectOptionsController.GetReportTemplate();
                        if ((object)reportTemplate != null)
                        {
                            // The project options template is copied into a one-item list of
                            // report DTOs. This gives the report a single-row data source named
                            // ReportTemplate to bind header, footer, logo and address image to.
                            var projectLogoData = new List<ReportTemplate>();
                            var template = new ReportTemplate()
                            {
                                ProjectID = reportTemplate.ProjectID,
                                LetterHeader = reportTemplate.LetterHeader,
                                LetterFooter = reportTemplate.LetterFooter,
                                ReportLogo = reportTemplate.ReportLogo,
                                AddressImage = reportTemplate.AddressImage,
                            };

                            // With no project attached, the project, WBS and location name fields
                            // keep their default values.
                            if ((object)reportTemplate.Project != null)
                            {
                                template.Project = reportTemplate.Project.Name;
                                template.WBSName = reportTemplate.Project.WBSName;
                                template.LocationName = reportTemplate.Project.LocationName;
                            }

                            projectLogoData.Add(template);
                            fastReport.RegisterData(projectLogoData, "ReportTemplate");
                        }
                    }
                }

                // Data
                letterReportController.RegisterData(report, fastReport);
            }
            catch (Exception ex)
            {
                UserNotificationService.Instance.Notify(ex.Message, MessageType.BAD, false);
                return false;
            }

            return true;
        }
    }
}
