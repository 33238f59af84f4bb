/*
 * Manages a project's incoming and outgoing drawing sending items for a WPF screen. It loads them
 * once from the DrawingsController handed to the base class, tracks the selected item and exposes
 * commands to create, edit, delete, email and print them. Each create or edit command opens a
 * SendDrawingsViewModel dialog on the shared manager and then calls SaveChanges, so the manager
 * holds pending changes between calls. Emailing runs two dialogs in sequence, first to pick
 * drawing files and reports, then to compose the mail, and renders each chosen report to PDF
 * through FastReport. Every command is gated by a permission value read once in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CMS.Controllers.Admin;
using CMS.Controllers.Drawings;
using CMS.Controllers.General;
using CMS.Controllers.Projects;
using CMS.Controllers.Reports;
using CMS.Model;
using CMS.ResX;
using CMS.ViewModels.Emails;
using CMS.ViewModels.General;
using CMS.ViewModels.Reports;
using CMS.Tools.Net;
using CMS.Tools.SystemTools;
using CMS.WPF.MVVM;
using ES.Tools.Core.MVVM;
using FastReport;
using FastReport.Export;
using FastReport.Export.Pdf;
using CMS.Controllers;
using System.Reflection;
using CMS.Infrastructure.UserNotifications;
using System.IO;

namespace CMS.ViewModels.Drawings
{
    public class SendingItemsViewModel : ProjectViewModelBase<DrawingsController>
    {
        #region Member
        /// <summary>
        /// Lazily filled cache behind SendingItems. It stays null until the first read; after that
        /// the commands keep it in step by adding or removing items instead of reloading.
        /// </summary>
        private ObservableCollection<SendingItem> sendingItems;
        /// <summary>
        /// Backing field for the selection, compared by reference in the setter.
        /// </summary>
        private SendingItem currentSendingItem;
        /// <summary>
        /// Print permission, read once at construction and never refreshed.
        /// </summary>
        private readonly bool canPrint;
        #endregion
        #region Construction
        /// <summary>
        /// Needs UserSession.Instance.CurrentProjectID to have a value: reading .Value on an empty
        /// nullable throws InvalidOperationException, so this view model can only be built while a
        /// project is selected.
        /// </summary>
        public SendingItemsViewModel()
            : base(new DrawingsController(UserSession.Instance.CurrentProjectID.Value, UserSession.Instance.UserName))
        {
            // Permissions are captured once here, so a permission change takes effect only when a
            // new view model is created.
            this.CanEdit = this.manager.CanEdit();
            // The sending-slip edit permission becomes the shared gate for adding, editing,
            // deleting and emailing.
            this.AddOutgoingSendingItemCommandCanExecute = this.manager.CanEditSendingSlips();
            this.canPrint = this.manager.CanPrint();

            // Each command wraps a private Execute method and a CanExecute property; the command
            // parameter is ignored.
            this.AddIncomingSendingItemCommand = new ActionCommand(param => this.AddIncomingSendingItemCommandExecute(), param => this.AddIncomingSendingItemCommandCanExecute);
            this.AddOutgoingSendingItemCommand = new ActionCommand(param => this.AddOutgoingSendingItemCommandExecute(), param => this.AddOutgoingSendingItemCommandCanExecute);
            this.AddIncomingSendingItemFromItemCommand = new ActionCommand(param => this.AddIncomingSendingItemFromItemCommandExecute(), param => this.AddIncomingSendingItemFromItemCommandCanExecute);
            this.AddOutgoingSendingItemFromItemCommand = new ActionCommand(param => this.AddOutgoingSendingItemFromItemCommandExecute(), param => this.AddOutgoingSendingItemFromItemCommandCanExecute);
            this.DeleteSendingItemCommand = new ActionCommand(param => this.DeleteSendingItemCommandExecute(), param => this.DeleteSendingItemCommandCanExecute);
            this.EditSendingItemCommand = new ActionCommand(param => this.EditSendingItemCommandExecute(), param => this.EditSendingItemCommandCanExecute);
            this.SendEmailCommand = new ActionCommand(param => this.SendEmailCommandExecute(), param => this.SendEmailCommandCanExecute);
            this.PrintCommand = new ActionCommand(param => this.PrintCommandExecute(), param => this.PrintCommandCanExecute);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Set once from the manager's CanEdit in the constructor and read-only afterwards.
        /// </summary>
        public bool CanEdit
        {
            get;
        }

        public ObservableCollection<SendingItem> SendingItems
        {
            get
            {
                // The first read loads every item from the manager into an ObservableCollection.
                // Later reads return the same instance, so bound views see the Add and Remove
                // calls made by the commands.
                if (this.sendingItems == null)
                {
                      this.sendingItems = new ObservableCollection<SendingItem>(this.manager.GetSendingItems());
                }

                return this.sendingItems;
            }
        }

        public SendingItem CurrentSendingItem
        {
            get
            {
                return this.currentSendingItem;
            }

            set
            {
                // The reference check avoids raising notifications when the same item is set
                // again. The two type flags are raised as well because they are computed from the
                // selection and have no setters of their own.
                if (!object.ReferenceEquals(this.currentSendingItem, value))
                {
                    this.currentSendingItem = value;
                    this.OnPropertyChanged(() => this.CurrentSendingItem);
                    this.OnPropertyChanged(() => this.CurrentIsIncomingSendingItem);
                    this.OnPropertyChanged(() => this.CurrentIsOutgoingSendingItem);
                    
                }
            }
        }

        /// <summary>
        /// True only for an IncomingSendingItem; it enables AddOutgoingSendingItemFromItemCommand,
        /// which builds an outgoing item from the selected incoming one.
        /// </summary>
        public bool CurrentIsIncomingSendingItem
        {
            get
            {
                return (this.CurrentSendingItem != null) && (this.CurrentSendingItem is IncomingSendingItem);
            }
        }

        /// <summary>
        /// True only for an OutgoingSendingItem; it enables AddIncomingSendingItemFromItemCommand.
        /// </summary>
        public bool CurrentIsOutgoingSendingItem
        {
            get
            {
                return (this.CurrentSendingItem != null) && (this.CurrentSendingItem is OutgoingSendingItem);
            }
        }

        public List<string> Media
        {
            get
            {
                // Returns a new list of the four localized medium names on each read.
                return new List<string>()
                {
                    CMS.ResX.CMS.Email,
                    CMS.ResX.CMS.Download,
                    CMS.ResX.CMS.DataMedium,
                    CMS.ResX.CMS.Hardcopy
                };
            }
        }

        public override ModuleType Module
        {
            get
            {
                // Identifies this screen as the Drawings module; PrintCommandExecute passes it on
                // to ReportsViewModel.
                return ModuleType.Drawings;
            }
        }

        #endregion

        #region AddIncomingSendingItemCommand
        public ICommand AddIncomingSendingItemCommand
        {
            get;
        }

        private void AddIncomingSendingItemCommandExecute()
        {
            // The item is created through the manager before the dialog opens so the dialog can
            // edit it. On cancel it is removed again with DeleteSendingItem. SaveChanges below
            // runs on both paths, saving either the new item or its removal.
            var sendingItem = this.manager.AddIncomingSendingItem();
            var viewModel = new SendDrawingsViewModel(this.manager, sendingItem);
            var view = ViewFactory.Instance.CreateView(viewModel, isDialog: true);
            // ShowDialog's nullable result is compared with true, so a null or false result counts
            // as a cancel.
            if (view.ShowDialog() == true)
            {
                this.SendingItems.Add(sendingItem);
                this.CurrentSendingItem = sendingItem;
            }
            else
            {
                this.manager.DeleteSendingItem(sendingItem);
            }

            this.manager.SaveChanges();
        }

        private bool AddIncomingSendingItemCommandCanExecute
        {
            get
            {
                // Adding an incoming item uses the same sending-slip permission as adding an
                // outgoing one.
                return this.AddOutgoingSendingItemCommandCanExecute;
            }
        }
        #endregion

        #region AddOutgoingSendingItemCommand
        public ICommand AddOutgoingSendingItemCommand
        {
            get;
        }

        private void AddOutgoingSendingItemCommandExecute()
        {
            var sendingItem = this.manager.AddOutgoingSendingItem();
            var viewModel = new SendDrawingsViewModel(this.manager, sendingItem);
            var view = ViewFactory.Instance.CreateView(viewModel, isDialog: true);
            if (view.ShowDialog() == true)
            {
                this.SendingItems.Add(sendingItem);
                this.CurrentSendingItem = sendingItem;
            }
            else
            {
                this.manager.DeleteSendingItem(sendingItem);
            }

            this.manager.SaveChanges();
        }

        /// <summary>
        /// Set only in the constructor from CanEditSendingSlips; the other add, edit, delete and
        /// email checks build on it.
        /// </summary>
        private bool AddOutgoingSendingItemCommandCanExecute
        {
            get;
        }
        #endregion

        #region AddIncomingSendingItemFromItemCommand
        public ICommand AddIncomingSendingItemFromItemCommand
        {
            get;
        }

        private void AddIncomingSendingItemFromItemCommandExecute()
        {
            // The can-execute check allows this only when the selection is an OutgoingSendingItem,
            // so the cast then yields the selected item. The rest follows the same create, dialog,
            // keep-or-delete and save sequence as a plain add.
            var sendingItem = this.manager.AddIncomingSendingItem(this.CurrentSendingItem as OutgoingSendingItem);
            var viewModel = new SendDrawingsViewModel(this.manager, sendingItem);
            var view = ViewFactory.Instance.CreateView(viewModel, isDialog: true);
            if (view.ShowDialog() == true)
            {
                this.SendingItems.Add(sendingItem);
                this.CurrentSendingItem = sendingItem;
            }
            else
            {
                this.manager.DeleteSendingItem(sendingItem);
            }

            this.manager.SaveChanges();
        }

        private bool AddIncomingSendingItemFromItemCommandCanExecute
        {
            get
            {
                // Requires both the sending-slip permission and a selected outgoing item.
                return this.AddOutgoingSendingItemCommandCanExecute && this.CurrentIsOutgoingSendingItem;
            }
        }
        #endregion

        #region AddOutgoingSendingItemFromItemCommand
        public ICommand AddOutgoingSendingItemFromItemCommand
        {
            get;
        }

        private void AddOutgoingSendingItemFromItemCommandExecute()
        {
            // Mirror of the incoming case: the selection must be an IncomingSendingItem for the
            // cast to return it, as checked by the can-execute property below.
            var sendingItem = this.manager.AddOutgoingSendingItem(this.CurrentSendingItem as IncomingSendingItem);
            var viewModel = new SendDrawingsViewModel(this.manager, sendingItem);
            var view = ViewFactory.Instance.CreateView(viewModel, isDialog: true);
            if (view.ShowDialog() == true)
            {
                this.SendingItems.Add(sendingItem);
                this.CurrentSendingItem = sendingItem;
            }
            else
            {
                this.manager.DeleteSendingItem(sendingItem);
            }

            this.manager.SaveChanges();
        }

        private bool AddOutgoingSendingItemFromItemCommandCanExecute
        {
            get
            {
                return this.AddOutgoingSendingItemCommandCanExecute && this.CurrentIsIncomingSendingItem;
            }
        }
        #endregion

        #region DeleteSendingItemCommand
        public ICommand DeleteSendingItemCommand
        {
            get;
        }

        private void DeleteSendingItemCommandExecute()
        {
            var sendingItem = this.CurrentSendingItem;
            // The question shows the item's SendingNumber, and nothing happens unless the user
            // answers yes.
            if (UserNotificationService.Instance.Notify(string.Format(ResX.CMS.MessageDeleteDispatchQuestion, sendingItem.SendingNumber), MessageType.YesNo) == true)
            {
                // The manager delete and save come first; the item leaves the bound collection
                // only after SaveChanges returns.
                this.manager.DeleteSendingItem(sendingItem);
                this.manager.SaveChanges();
                this.SendingItems.Remove(sendingItem);
            }
        }

        private bool DeleteSendingItemCommandCanExecute
        {
            get
            {
                // Deleting needs the sending-slip permission and a selection; the execute method
                // reads SendingNumber from that selection.
                return this.AddOutgoingSendingItemCommandCanExecute && (this.CurrentSendingItem != null);
            }
        }
        #endregion

        #region EditSendingItemCommand
        public ICommand EditSendingItemCommand
        {
            get;
        }

        private void EditSendingItemCommandExecute()
        {
            var viewModel = new SendDrawingsViewModel(this.manager, this.CurrentSendingItem);
            // The dialog result is ignored: SaveChanges runs whether the user confirms or cancels,
            // so changes the dialog made to the item through the manager are saved either way.
            ViewFactory.Instance.CreateView(viewModel, isDialog: true).ShowDialog();
            this.manager.SaveChanges();
        }

        private bool EditSendingItemCommandCanExecute
        {
            get
            {
                return this.AddOutgoingSendingItemCommandCanExecute && (this.CurrentSendingItem != null);
            }
        }
        #endregion

        #region SendEmailCommand
        public ICommand SendEmailCommand
        {
            get;
        }

        private void SendEmailCommandExecute()
        {
            // First dialog: the user ticks drawing files and reports of the selected item. Only a
            // true result continues to the email dialog.
            var selectDrawingsViewModel = new SelectEmailAttachmentsViewModel(this.CurrentSendingItem, this.manager);
            var view = ViewFactory.Instance.CreateView(selectDrawingsViewModel, isDialog: true);
            if (view.ShowDialog() == true)
            {
                var viewModel = new EmailViewModel(this.CurrentProjectID);

                // Collects each distinct drawing version behind the attached files. For example,
                // three files of version A and one of version B give four attachments but two
                // history entries.
                var drawingVersions = new List<DrawingVersion>();
                foreach (var file in selectDrawingsViewModel.Files)
                {
                    if (file.IsSelected)
                    {
                        var drawingFile = file.Item;
                        // Files whose download returns null are skipped without notice and add no
                        // version to the history list.
                        var data = this.manager.DownloadFile(drawingFile);
                        if (data != null)
                        {
                            viewModel.Attachments.Add(new MailAttachment(data, drawingFile.FileName));
                            if ((drawingFile.DrawingVersion != null) && (!drawingVersions.Contains(drawingFile.DrawingVersion)))
                            {
                                drawingVersions.Add(drawingFile.DrawingVersion);
                            }
                        }
                    }
                }

                foreach (var report in selectDrawingsViewModel.Reports)
                {
                    if (report.IsSelected)
                    {
                        // Reports are rendered to PDF one by one. A null result means
                        // GetReportFile has already told the user why, so the loop moves on.
                        var reportData = this.GetReportFile(this.CurrentSendingItem, report.Item.ID);
                        if (reportData != null)
                        {
                            viewModel.Attachments.Add(reportData);
                        }
                    }
                }

                // Second dialog: the composed email with its attachments. History is written only
                // if this returns true, so cancelling leaves no record.
                view = ViewFactory.Instance.CreateView(viewModel, isDialog: true);
                if (view.ShowDialog() == true)
                {
                    foreach (var drawingVersion in drawingVersions)
                    {
                        // The history entries are saved once after this loop.
                        this.manager.AddHistoryItem(drawingVersion.Drawing, string.Format("Drawing {0} sent to {1}", drawingVersion.Name, viewModel.To));
                    }

                    // One SaveChanges after the loop persists all history entries together.
                    this.manager.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Turns one report definition into a PDF attachment. It fetches the report by id, loads
        /// its FastReport layout, registers data through PrepareReport, runs Prepare and exports to
        /// an in-memory PDF. Every failure path, including exceptions during loading, preparation
        /// or export, notifies the user and returns null, so callers need only a null check.
        /// </summary>
        private MailAttachment GetReportFile(SendingItem sendingItem, int id)
        {
            // The reports controller is bound to this manager and sending item. It is disposed
            // together with the FastReport instance once the attachment is built or abandoned.
            using (ReportsController reportsController = new ReportsController(new SendingItemsReportController(this.manager, sendingItem), UserSession.Instance.UserName))
            {
                var report = reportsController.GetReport(id);
                // A report without layout data cannot be rendered, so the user is told and no
                // attachment is produced.
                if (report.Data == null)
                {
                    UserNotificationService.Instance.Notify(ResX.CMS.MessageNoReportFileAssignedError, MessageType.Info);
                    return null;
                }

                using (FastReport.Report fastReport = new FastReport.Report())
                {
                    try
                    {
                        fastReport.LoadFromString(report.Data);

                        // PrepareReport reads this.CurrentSendingItem rather than the sendingItem
                        // parameter; the two are the same item when called from
                        // SendEmailCommandExecute.
                        if (!this.PrepareReport(report, fastReport))
                        {
                            UserNotificationService.Instance.Notify(ResX.CMS.MessageReportPreparationError, MessageType.Info);
                            this.IsBusy = false;
                            return null;
                        }

                        if (!fastReport.Prepare())
                        {
                            UserNotificationService.Instance.Notify(ResX.CMS.MessageReportPreparationError, MessageType.Info);
                            this.IsBusy = false;
                            return null;
                        }

                        // The name is the report name plus ".pdf", passed through
                        // GetValidFileName; for example, a report named "Slip" starts as
                        // "Slip.pdf".
                        string fileName = CMS.Tools.SystemTools.IO.GetValidFileName(string.Format("{0}.pdf", report.Name));

                        PDFExport export = new PDFExport();
                        // Turns off FastReport's option to open the exported file afterwards; the
                        // output only goes into a memory stream.
                        export.AllowOpenAfter = false;

                        ExportBase exportExport = export;
                        {
                            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                            {
                                // The stream's bytes are copied out with ToArray before the using
                                // block disposes the stream.
                                fastReport.Export(exportExport, stream);

                                return new MailAttachment(stream.ToArray(), fileName);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        UserNotificationService.Instance.Notify(ex.Message, MessageType.Info);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Registers the data sources a report layout expects before Prepare: either project
        /// template data, or application settings with the standard logo, and then always the
        /// sending-item data. Returns false for a null FastReport object or after showing the
        /// message of any exception.
        /// </summary>
        private bool PrepareReport(Model.Report report, FastReport.Report fastReport)
        {
            if (fastReport == null)
            {
                return false;
            }

            try
            {
                // register the model data
                SendingItemsReportController model = new SendingItemsReportController(this.manager, this.CurrentSendingItem);
                // The report's data type decides which header data is needed: project letterhead
                // data from the project options, or the company-wide standard logo otherwise.
                if (model.ProjectLogoRequired(ReportsHelper.GetReportDataType(report)))
                {
                    using (ProjectOptionsController optionsController = new ProjectOptionsController(this.manager.ProjectID, UserSession.Instance.UserName))
                    {
                        ReportTemplate reportTemplate = optionsController.GetReportTemplate();
                        // Without a project report template, nothing is registered under
                        // "ReportTemplate" and preparation still continues.
                        if (reportTemplate != null)
                        {
                            // RegisterData takes a collection, so the single template record is
                            // wrapped in a one-element list.
                            List<CMS.Controllers.Reports.DTO.ReportTemplate> list = new List<CMS.Controllers.Reports.DTO.ReportTemplate>();

                            CMS.Controllers.Reports.DTO.ReportTemplate data = new CMS.Controllers.Reports.DTO.ReportTemplate
                            {
                                ProjectID = reportTemplate.ProjectID,
                                LetterHeader = reportTemplate.LetterHeader,
                                LetterFooter = reportTemplate.LetterFooter,
                                ReportLogo = reportTemplate.ReportLogo,
                                AddressImage = reportTemplate.AddressImage
                            };

                            // Project, contract and company fields are copied only when each
                            // related object is present; missing parts leave those fields unset.
                            if (reportTemplate.Project != null)
                            {
                                data.Project = reportTemplate.Project.Name;
                                data.LocationName = reportTemplate.Project.LocationName;
                                data.WBSName = reportTemplate.Project.WBSName;
                                if (reportTemplate.Project.Contract != null)
                                {
                                    data.ContractNumber = reportTemplate.Project.Contract.Number;
                                    data.ContractName = reportTemplate.Project.Contract.Name;
                                }

                                data.ProjectNumber = reportTemplate.Project.ProjectNumber;

                                if ((reportTemplate.Project.ProjectCompanies != null) && reportTemplate.Project.ProjectCompanies.Any())
                                {
                                    // Only the first project company supplies the address block.
                                    // The Any check above keeps First from throwing on an empty
                                    // sequence.
                                    var projectCompany = reportTemplate.Project.ProjectCompanies.First();
                                    data.Company = projectCompany.Company.Name;
                                    data.Address1 = projectCompany.Company.Address1;
                                    data.Address2 = projectCompany.Company.Address2;
                                    data.Address3 = projectCompany.Company.Address3;
                                    data.Street = projectCompany.Company.Street;
                                    data.Zip = projectCompany.Company.Zip;
                                    data.Town = projectCompany.Company.Town;
                                    data.PhoneNumer = projectCompany.Company.Phone;
                                    data.FaxNumer = projectCompany.Company.Fax;
                                    data.EmailAddress = projectCompany.Company.Email;
                                }
                            }

                            data.Version = Globals.ApplicationVersion.ToString(3);

                            list.Add(data);
                            fastReport.RegisterData(list, "ReportTemplate");
                        }
                    }
                }
                else
                {
                    using (AdminController adminController = new AdminController(UserSession.Instance.UserName))
                    {
                        var logos = adminController.GetLogos();
                        Logo mandatorLogo = null;
                        // When several logos are marked standard, the first one wins.
                        if (logos.Any(x => x.IsStandard))
                        {
                            mandatorLogo = logos.First(x => x.IsStandard);
                        }

                        using (var applicationSettingsController = new ApplicationSettingsController())
                        {
                            var settings = applicationSettingsController.GetApplicationSettings();
                            // The ApplicationSettings source is registered only when a standard
                            // logo exists. Without one the report gets no company name either.
                            if (mandatorLogo != null)
                            {
                                List<Controllers.Reports.DTO.Settings> listSettings = new List<Controllers.Reports.DTO.Settings>()
                                {
                                    new Controllers.Reports.DTO.Settings()
                                    {
                                        CompanyName = settings.CompanyName,
                                        Logo = mandatorLogo.Data,
                                        Version = Globals.ApplicationVersion.ToString(3)
                                    }
                                };

                                fastReport.RegisterData(listSettings, "ApplicationSettings");
                            }
                        }
                    }
                }

                // Runs on every path that reaches this point, after the header sources, so the
                // sending-item data is always registered on success.
                model.RegisterData(report, fastReport);
            }
            catch (Exception ex)
            {
                UserNotificationService.Instance.Notify(ex.Message, MessageType.Info);
                return false;
            }

            return true;
        }

        private bool SendEmailCommandCanExecute
        {
            get
            {
                // Email needs the sending-slip permission and a selection.
                return this.AddOutgoingSendingItemCommandCanExecute && (this.CurrentSendingItem != null);
            }
        }
        #endregion

        #region PrintCommand
        public ICommand PrintCommand
        {
            get;
        }

        private void PrintCommandExecute()
        {
            // The report controller receives the selected item plus a copy of the whole list, so
            // the reports dialog works on a snapshot that later list changes do not alter. The
            // reports view model is disposed when the dialog closes.
            using (ReportsViewModel viewModel = new ReportsViewModel(this.Module, this.CurrentProjectID, new SendingItemsReportController(this.manager, this.CurrentSendingItem, new List<SendingItem>(this.SendingItems))))
            {
                var view = ViewFactory.Instance.CreateView(viewModel, isDialog: true);
                view.ShowDialog();
            }
        }

        private bool PrintCommandCanExecute
        {
            get
            {
                // Printing needs the print permission and at least one item. Reading SendingItems
                // here triggers the lazy load if it has not happened yet.
                return this.canPrint && (this.SendingItems.Count > 0);
            }
        }
        #endregion
    }
}
