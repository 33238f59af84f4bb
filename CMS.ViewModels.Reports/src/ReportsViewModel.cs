/*
 * Manages the report list of one module: it loads that module's reports into a list grouped by
 * data type and tracks the selected report. From that report it works out the available languages,
 * the logo choice, the data type and the filter control. Commands add, import, copy, export,
 * delete, edit, show and mail reports through a ReportsController built around the given
 * ReportControllerBase, whose progress and message events are forwarded to the UI. Add, import and
 * copy put the report into the list, open the report-data dialog and, unless it is confirmed,
 * delete the report again; then they save changes and reapply grouping. Lists are built on first
 * read and set back to null when the selected report changes, so the next read rebuilds them.
 */
using CMS.Controllers;
using CMS.Controllers.Admin;
using CMS.Controllers.Reports;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.Model.Helpers;
using CMS.ResX;
using CMS.Tools.General;
using CMS.Tools.Net;
using CMS.Tools.SystemTools;
using CMS.ViewModels.Emails;
using CMS.ViewModels.General;
using ES.Tools.Core.MVVM;
using ES.Tools.UI;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace CMS.ViewModels.Reports
{
    /// <summary>
    /// this.manager and IsBusy are used here but not declared in this class; manager is the
    /// ReportsController passed to the base constructor below.
    /// </summary>
    public class ReportsViewModel : ModuleViewModelBase<ReportsController>
    {
        #region Fields

        /// <summary>
        /// Null when the view model was built without a project; passed on when a report is edited,
        /// shown or rendered to PDF, and given to new emails in some modules.
        /// </summary>
        private readonly int? projectID;
        private readonly ModuleType module;
        private ObservableCollection<ReportModel> reports;
        private ReportModel currentReport;
        /// <summary>
        /// Language cache for the current report; null means the next read of ReportLanguages
        /// rebuilds it.
        /// </summary>
        private ObservableCollection<CultureInfo> reportLanguages;
        private CultureInfo currentReportLanguage;
        /// <summary>
        /// Chosen by the user or, on the first read of Logos, set to a standard logo.
        /// </summary>
        private Logo selectedLogo;
        private ObservableCollection<Logo> logos;
        /// <summary>
        /// Report engine controller, also handed to the ReportsController; supplies data types,
        /// filters and the project-logo rule.
        /// </summary>
        private readonly ReportControllerBase reportManager;
        private readonly bool canEdit;
        private readonly bool canSendMails;

        #endregion

        #region Constructors

        /// <summary>
        /// Project-scoped variant: the project id is forwarded to editing, showing and PDF
        /// generation.
        /// </summary>
        public ReportsViewModel(ModuleType module, int projectID, ReportControllerBase reportManager)
            : this(module, (int?)projectID, reportManager)
        {
        }

        /// <summary>
        /// Variant without a project; projectID stays null.
        /// </summary>
        public ReportsViewModel(ModuleType module, ReportControllerBase reportManager)
            : this(module, null, reportManager)
        {
        }

        /// <summary>
        /// Both public constructors end here; the controller is created for the current session
        /// user.
        /// </summary>
        private ReportsViewModel(ModuleType module, int? projectID, ReportControllerBase reportManager)
            : base(new ReportsController(reportManager, UserSession.Instance.UserName))
        {
            this.module = module;
            this.reportManager = reportManager;
            this.Title = ModuleTypeHelper.GetName(module);
            this.projectID = projectID;

            // Permissions are queried once and cached, so changes made while the view is open do
            // not affect the commands.
            this.canEdit = this.manager.CanEdit();
            this.canSendMails = this.manager.CanUseSMTPServer();

            // Engine events stay subscribed for the lifetime of this view model; progress events
            // go to the base progress handlers and Message events become information
            // notifications.
            reportManager.ProgressStart += (sender, args) => this.OnProgressStart();
            reportManager.ProgressEnd += (sender, args) => this.OnProgressEnd();
            reportManager.Progress += (sender, args) => this.OnProgress(args.Progress);
            reportManager.Message += (sender, args) => UserNotificationService.Instance.Notify(args.Message, MessageType.Information);

            // Each command pairs an Execute method with a CanExecute property from its region
            // below; only ShowReport passes the command parameter on.
            this.AddReportCommand = new ActionCommand(_ => this.AddReportCommandExecute(), _ => this.AddReportCommandCanExecute);
            this.ImportReportCommand = new ActionCommand(_ => this.ImportReportCommandExecute(), _ => this.ImportReportCommandCanExecute);
            this.ExportReportCommand = new ActionCommand(_ => this.ExportReportCommandExecute(), _ => this.ExportReportCommandCanExecute);
            this.CopyReportCommand = new ActionCommand(_ => this.CopyReportCommandExecute(), _ => this.CopyReportCommandCanExecute);
            this.DeleteReportCommand = new ActionCommand(_ => this.DeleteReportCommandExecute(), _ => this.DeleteReportCommandCanExecute);
            this.EditReportCommand = new ActionCommand(_ => this.EditReportCommandExecute(), _ => this.EditReportCommandCanExecute);
            this.EditReportDataCommand = new ActionCommand(_ => this.EditReportDataCommandExecute(), _ => this.EditReportDataCommandCanExecute);
            this.ShowReportCommand = new ActionCommand(param => this.ShowReportCommandExecute(param), _ => this.ShowReportCommandCanExecute);
            this.SendReportCommand = new ActionCommand(_ => this.SendReportCommandExecute(), _ => this.SendReportCommandCanExecute);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Loaded on first read: each report of the module is wrapped in a ReportModel, the default
        /// view is grouped by ReportDataType, and the first report is selected.
        /// </summary>
        public ObservableCollection<ReportModel> Reports
        {
            get
            {
                if (this.reports == null)
                {
                    this.reports = new ObservableCollection<ReportModel>();
                    foreach (var item in this.manager.GetReports(this.module))
                    {
                        this.reports.Add(new ReportModel(item));
                    }

                    CollectionView view = (CollectionView)this.reports.GetView();
                    view.GroupDescriptions.Clear();
                    view.GroupDescriptions.Add(new PropertyGroupDescription(nameof(ReportModel.ReportDataType)));

                    if (this.reports.Any())
                    {
                        // Selection goes through the dispatcher wrapper at Normal priority; with
                        // an empty list nothing is selected and CurrentReport stays null.
                        DispatcherWrapper.Default.BeginInvokeIfRequired(() => this.CurrentReport = this.reports.First(), DispatcherPriority.Normal);
                    }
                }

                return this.reports;
            }
        }

        public ReportModel CurrentReport
        {
            get
            {
                return this.currentReport;
            }

            set
            {
                // A new report clears the language cache and the chosen language, so both are
                // rebuilt for that report on their next read, and notifies every property derived
                // from the current report.
                if (this.currentReport != value)
                {
                    this.currentReport = value;
                    this.OnPropertyChanged(() => this.CurrentReport);

                    // update collection of available report languages
                    this.reportLanguages = null;
                    // Cleared so the CurrentReportLanguage getter picks the language matching the
                    // new report's Language.
                    this.currentReportLanguage = null;
                    this.OnPropertyChanged(() => this.ReportLanguages);
                    this.OnPropertyChanged(() => this.CurrentReportLanguage);
                    this.OnPropertyChanged(() => this.MultipleLanguagesAvailable);

                    // update logo option
                    this.OnPropertyChanged(() => this.MultipleLogosAvailable);

                    // update report data type
                    this.OnPropertyChanged(() => this.UserControlFilter);

                    this.OnPropertyChanged(() => this.CanEditReport);
                }
            }
        }

        /// <summary>
        /// False with no report; a locked report counts as editable only if the controller grants
        /// CanEditLockedReport.
        /// </summary>
        public bool CanEditReport
        {
            get
            {
                return this.CurrentReport != null && (!this.CurrentReport.Report.Locked || this.manager.CanEditLockedReport());
            }
        }

        public Logo SelectedLogo
        {
            get
            {
                return this.selectedLogo;
            }

            set
            {
                if (this.selectedLogo != value)
                {
                    this.selectedLogo = value;
                    this.OnPropertyChanged(() => this.SelectedLogo);
                }
            }
        }

        /// <summary>
        /// Loaded once from an AdminController that is disposed right after the query. The first
        /// read also sets SelectedLogo; if several logos are standard, the loop leaves the last of
        /// them selected.
        /// </summary>
        public ObservableCollection<Logo> Logos
        {
            get
            {
                if (this.logos == null)
                {
                    using (var admin = new AdminController(UserSession.Instance.UserName))
                    {
                        this.logos = new ObservableCollection<Logo>(admin.GetLogos());

                        // set standard logo
                        foreach (var item in this.logos)
                        {
                            if (item.IsStandard)
                            {
                                this.SelectedLogo = item;
                            }
                        }
                    }
                }

                return this.logos;
            }
        }

        public bool MultipleLanguagesAvailable
        {
            get
            {
                // Reading ReportLanguages here may build the language cache; one language gives
                // Count 1 and therefore false.
                return this.CurrentReport != null && this.ReportLanguages != null && this.ReportLanguages.Count > 1;
            }
        }

        public bool MultipleLogosAvailable
        {
            get
            {
                // False without a report, when the report's data type requires the project logo,
                // or when no logos exist; reading Logos here may trigger the first logo load.
                return this.CurrentReport != null && !this.reportManager.ProjectLogoRequired(ReportsHelper.GetReportDataType(this.CurrentReport.Report)) && this.Logos.Count > 0;
            }
        }

        public List<CultureInfo> StandardLanguages
        {
            get
            {
                // Returns a new list on each read.
                return Globals.SupportedOptionLanguages.ToList();
            }
        }

        /// <summary>
        /// Maps between the report's stored two-letter Language code and a CultureInfo; the getter
        /// reads the report's own CultureInfo.
        /// </summary>
        public CultureInfo StandardLanguage
        {
            get
            {
                return this.CurrentReport?.Report.CultureInfo;
            }

            set
            {
                if (this.CurrentReport == null)
                {
                    return;
                }

                // Writes and notifies only on a real change: null against a null or empty
                // Language, or a culture whose two-letter code already equals Language, does
                // nothing. For example, de-CH is stored as de.
                if ((value == null && !string.IsNullOrEmpty(this.CurrentReport.Report.Language)) || (value != null && value.TwoLetterISOLanguageName != this.CurrentReport.Report.Language))
                {
                    this.CurrentReport.Report.Language = value?.TwoLetterISOLanguageName;
                    this.OnPropertyChanged(() => this.StandardLanguage);
                }
            }
        }

        /// <summary>
        /// Null without a report. Otherwise built once per report from the controller's language
        /// codes, skipping codes that map to an already listed culture.
        /// </summary>
        public ObservableCollection<CultureInfo> ReportLanguages
        {
            get
            {
                if (this.CurrentReport == null)
                {
                    return null;
                }

                if (this.reportLanguages == null)
                {
                    this.reportLanguages = new ObservableCollection<CultureInfo>();
                    foreach (var item in this.manager.GetReportLanguages(this.CurrentReport.Report, true))
                    {
                        var culture = CultureInfo.GetCultureInfo(item);
                        if (!this.reportLanguages.Contains(culture))
                        {
                            this.reportLanguages.Add(culture);
                        }

                        // Setting CurrentReportLanguage here raises its change notification while
                        // the list is still being filled.
                        if (item == this.currentReport.Report.Language)
                        {
                            this.CurrentReportLanguage = culture;
                        }
                    }

                    // Sorting is applied to the collection view, so the collection itself keeps
                    // the controller's order.
                    CollectionView view = (CollectionView)this.reportLanguages.GetView();
                    if (view != null)
                    {
                        view.SortDescriptions.Add(new SortDescription("DisplayName", ListSortDirection.Ascending));
                    }
                }

                return this.reportLanguages;
            }
        }

        public CultureInfo CurrentReportLanguage
        {
            get
            {
                // If nothing is chosen yet, falls back to the listed culture whose two-letter code
                // matches the report's Language; stays null when none matches.
                if (this.currentReportLanguage == null && this.ReportLanguages != null && this.CurrentReport != null)
                {
                    this.currentReportLanguage = this.ReportLanguages.FirstOrDefault(x => x.TwoLetterISOLanguageName == this.CurrentReport.Report.Language);
                }

                return this.currentReportLanguage;
            }

            set
            {
                if (this.currentReportLanguage != value)
                {
                    this.currentReportLanguage = value;
                    this.OnPropertyChanged(() => this.CurrentReportLanguage);
                }
            }
        }

        public List<ReportDataType> DataTypes
        {
            get
            {
                // A new list on each read, in the order the engine exposes its types.
                return this.reportManager.ReportTypes.ToList();
            }
        }

        public ReportDataType CurrentReportModelDataType
        {
            get
            {
                // Parses the stored data type string; an empty or unparsable value gives
                // ReportDataType.Default.
                if (this.CurrentReport != null && this.CurrentReport.Report != null)
                {
                    return !Enum.TryParse(this.CurrentReport.Report.ReportDataType, out ReportDataType returnValue)
                        ? ReportDataType.Default
                        : returnValue;
                }

                // With no report, the engine's first type, or the enum's default value if the
                // engine lists none.
                return this.DataTypes.FirstOrDefault();
            }

            set
            {
                // Ignored without a report; the value is stored as the enum name string.
                if (this.CurrentReport == null || this.CurrentReport.Report == null)
                {
                    return;
                }

                if (this.CurrentReport.Report.ReportDataType != value.ToString())
                {
                    this.CurrentReport.Report.ReportDataType = value.ToString();
                    this.OnPropertyChanged(() => this.CurrentReportModelDataType);
                }
            }
        }

        /// <summary>
        /// Returns the first non-null engine filter whose ModuleDataTypes contains the pair of this
        /// module and the report's parsed data type. It is null with no report, an unparsable type,
        /// no filter list or no match.
        /// </summary>
        public IUserControlFilter UserControlFilter
        {
            get
            {
                if (this.CurrentReport == null)
                {
                    return null;
                }

                if (Enum.TryParse(this.CurrentReport.Report.ReportDataType, out ReportDataType rdt))
                {
                    if (this.reportManager.Filters != null)
                    {
                        foreach (var item in this.reportManager.Filters)
                        {
                            if (item != null && item.ModuleDataTypes.Any(x => x.Item1 == this.module && x.Item2 == rdt))
                            {
                                return item;
                            }
                        }
                    }
                }

                return null;
            }
        }

        public override ModuleType Module
        {
            get
            {
                return this.module;
            }
        }

        #endregion

        #region AddReport (command)

        public ICommand AddReportCommand { get; }

        /// <summary>
        /// The controller creates the report, which gets the Default data type, is added to the
        /// list and selected, and the data dialog opens. A result other than true (false or null)
        /// deletes the report and takes it off the list. SaveChanges runs in both cases, so the
        /// deletion is saved as well.
        /// </summary>
        private void AddReportCommandExecute()
        {
            var newReport = this.manager.AddReport(this.module);

            // set default report data type
            newReport.ReportDataType = ReportDataType.Default.ToString();

            // create report model
            var newReportModel = new ReportModel(newReport);
            this.Reports.Add(newReportModel);
            this.CurrentReport = newReportModel;

            // open data dialog for newly added report
            ReportDataViewModel viewModel = new ReportDataViewModel(this.manager, this.Module, this.CurrentReport, this.reportManager);
            bool? result = ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
            if (result != true)
            {
                // cancelled dialog, delete report
                this.manager.DeleteReport(newReport);
                this.Reports.Remove(newReportModel);
            }

            // trim name
            if (!string.IsNullOrEmpty(newReport.Name))
            {
                // Names are trimmed before SaveChanges so no leading or trailing spaces are
                // stored.
                newReport.Name = newReport.Name.Trim();
            }

            this.manager.SaveChanges();

            // Grouping is cleared and added again so the view regroups by the data type chosen in
            // the dialog.
            CollectionView view = (CollectionView)this.reports.GetView();
            if (view != null)
            {
                view.GroupDescriptions.Clear();
                view.GroupDescriptions.Add(new PropertyGroupDescription(nameof(ReportModel.ReportDataType)));
            }
        }

        private bool AddReportCommandCanExecute
        {
            get
            {
                // Needs the edit right and no running operation; import uses the same rule.
                return !this.IsBusy && this.canEdit;
            }
        }

        #endregion

        #region ImportReport (command)

        public ICommand ImportReportCommand { get; }

        /// <summary>
        /// Lets the user pick an .frx file, imports it and sets its data type to the engine's first
        /// type. A report whose GUID is already listed is not added again and is not deleted on
        /// cancel; only a newly added report is removed and deleted when the dialog is not
        /// confirmed. SaveChanges and regrouping also run when the file dialog is cancelled.
        /// </summary>
        private void ImportReportCommandExecute()
        {
            // show file chooser
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = CMS.ResX.CMS.FastReportFile + "|*.frx";
            ofd.Title = CMS.ResX.CMS.ImportReport;

            if (ofd.ShowDialog() == true)
            {
                // import report from file
                Report report = this.manager.ImportReport(ofd.FileName, this.module);

                // change report data type to first available
                report.ReportDataType = this.DataTypes.First().ToString();

                // check if selected report is in reports list, if not, add it
                bool isNewReport = !this.Reports.Any(x => x.Report.GUID == report.GUID);
                if (isNewReport)
                {
                    var model = new ReportModel(report);
                    this.Reports.Add(model);
                    this.CurrentReport = model;
                }

                // open data dialog for editing import report
                ReportDataViewModel viewModel = new ReportDataViewModel(this.manager, this.Module, this.CurrentReport, this.reportManager);
                bool? result = ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
                if (result != true)
                {
                    if (isNewReport)
                    {
                        // cancelled dialog for new report, delete report
                        this.Reports.Remove(this.CurrentReport);
                        this.manager.DeleteReport(report);
                    }
                }
            }

            this.manager.SaveChanges();

            // reset group descriptions
            CollectionView view = (CollectionView)this.reports.GetView();
            view.GroupDescriptions.Clear();
            view.GroupDescriptions.Add(new PropertyGroupDescription(nameof(ReportModel.ReportDataType)));
        }

        private bool ImportReportCommandCanExecute
        {
            get
            {
                return !this.IsBusy && this.canEdit;
            }
        }

        #endregion

        #region ExportReport (command)

        public ICommand ExportReportCommand { get; }

        /// <summary>
        /// Suggests the report name as the file name; AddExtension lets the dialog append .frx if
        /// the user leaves it out. Nothing is written to the database here.
        /// </summary>
        private void ExportReportCommandExecute()
        {
            // show file chooser
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = CMS.ResX.CMS.FastReportFile + "|*.frx";
            sfd.Title = CMS.ResX.CMS.ExportReport;
            sfd.FileName = this.CurrentReport.Report.Name;
            sfd.AddExtension = true;

            if (sfd.ShowDialog() == true)
            {
                // export report
                this.manager.ExportReport(sfd.FileName, this.CurrentReport.Report);
            }
        }

        private bool ExportReportCommandCanExecute
        {
            get
            {
                // Export needs the edit right as well as a selected report.
                return !this.IsBusy && this.canEdit && this.CurrentReport != null;
            }
        }

        #endregion

        #region CopyReport (command)

        public ICommand CopyReportCommand { get; }

        /// <summary>
        /// Copies the selected report, gives the copy the same data type, selects it and opens the
        /// data dialog. An unconfirmed dialog deletes the copy and takes it off the list; the
        /// original stays unchanged.
        /// </summary>
        private void CopyReportCommandExecute()
        {
            // copy report
            var copyReport = this.manager.CopyReport(this.CurrentReport.Report);

            // add new report copy to reports list
            var model = new ReportModel(copyReport);
            this.Reports.Add(model);
            copyReport.ReportDataType = this.CurrentReport.Report.ReportDataType;
            this.CurrentReport = model;

            // open data dialog for newly copied report
            ReportDataViewModel viewModel = new ReportDataViewModel(this.manager, this.Module, this.CurrentReport, this.reportManager);
            bool? result = ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
            if (result != true)
            {
                // cancelled dialog, delete report copy
                this.manager.DeleteReport(copyReport);
                this.Reports.Remove(model);
            }

            this.manager.SaveChanges();

            // reset group descriptions
            CollectionView view = (CollectionView)this.reports.GetView();
            view.GroupDescriptions.Clear();
            view.GroupDescriptions.Add(new PropertyGroupDescription(nameof(ReportModel.ReportDataType)));
        }

        private bool CopyReportCommandCanExecute
        {
            get
            {
                return !this.IsBusy && this.canEdit && this.CurrentReport != null;
            }
        }

        #endregion

        #region DeleteReport (command)

        public ICommand DeleteReportCommand { get; }

        /// <summary>
        /// A locked report first shows a warning, and only an explicit false answer stops here. The
        /// delete question then needs an explicit true answer. The model leaves the list only after
        /// the deletion has been saved.
        /// </summary>
        private void DeleteReportCommandExecute()
        {
            var report = this.CurrentReport;
            if (report.Report.Locked)
            {
                if (UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageReportLockedWarning, MessageType.Warning, true) == false)
                {
                    return;
                }
            }

            // ask to delete report
            if (UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageDeleteReportQuestion, MessageType.Question, false) == true)
            {
                this.manager.DeleteReport(report.Report);
                this.manager.SaveChanges();
                this.Reports.Remove(report);
            }
        }

        private bool DeleteReportCommandCanExecute
        {
            get
            {
                // Needs both the edit right and CanEditReport, so a locked report also needs the
                // locked-report right.
                return !this.IsBusy && this.canEdit && this.CanEditReport;
            }
        }

        #endregion

        #region EditReport (command)

        public ICommand EditReportCommand { get; }

        /// <summary>
        /// The locked-report warning must not be declined, and a report without Data triggers an
        /// error notification and is not opened. Otherwise the controller opens the report for
        /// editing with the logo from GetLogo and this view model's project id.
        /// </summary>
        private void EditReportCommandExecute()
        {
            var report = this.CurrentReport.Report;
            if (report.Locked)
            {
                if (UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageReportLockedWarning, MessageType.Warning, false) == false)
                {
                    return;
                }
            }

            // no report data exist
            if (report.Data == null)
            {
                UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageNoReportFileAssignedError, MessageType.Error);
                return;
            }

            this.manager.EditReport(report, GetLogo(), this.projectID);
            this.IsBusy = false;
        }

        private bool EditReportCommandCanExecute
        {
            get
            {
                return !this.IsBusy && this.canEdit && this.CanEditReport;
            }
        }

        #endregion

        #region EditReportData (command)

        public ICommand EditReportDataCommand { get; }

        /// <summary>
        /// The dialog result is ignored, so changes made in it are saved either way. Afterwards
        /// grouping is rebuilt and the language cache is dropped, because the edited data may
        /// change the report's languages.
        /// </summary>
        private void EditReportDataCommandExecute()
        {
            ReportDataViewModel viewModel = new ReportDataViewModel(this.manager, this.Module, this.CurrentReport, this.reportManager);
            ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
            if (!string.IsNullOrEmpty(this.CurrentReport.Report.Name))
            {
                // trim name
                this.CurrentReport.Report.Name = this.CurrentReport.Report.Name.Trim();
            }

            this.manager.SaveChanges();

            CollectionView view = (CollectionView)this.reports.GetView();
            view.GroupDescriptions.Clear();
            view.GroupDescriptions.Add(new PropertyGroupDescription(nameof(ReportModel.ReportDataType)));

            // reset report languages
            this.reportLanguages = null;
            this.OnPropertyChanged(() => this.ReportLanguages);
        }

        private bool EditReportDataCommandCanExecute
        {
            get
            {
                return !this.IsBusy && this.canEdit && this.CurrentReport != null;
            }
        }

        #endregion

        #region ShowReport (command)

        public ICommand ShowReportCommand { get; }

        /// <summary>
        /// A parameter whose text parses as an integer overrides projectID: "42" shows the report
        /// for project 42, while null or "abc" keeps projectID. The report is shown in the selected
        /// language with the logo from GetLogo.
        /// </summary>
        private void ShowReportCommandExecute(object param)
        {
            // get param project id
            int? projectId = this.projectID;
            if (param != null && int.TryParse(param.ToString(), out var id))
            {
                projectId = id;
            }

            var report = this.CurrentReport.Report;

            // no report data exist
            if (report.Data == null)
            {
                UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageNoReportFileAssignedError, MessageType.Error);
                return;
            }

            // IsBusy stays true during the call, which makes every CanExecute that checks it
            // return false.
            this.IsBusy = true;
            this.manager.ShowReport(report, this.CurrentReportLanguage, this.GetLogo(), projectId);
            this.IsBusy = false;
        }

        private bool ShowReportCommandCanExecute
        {
            get
            {
                // Showing needs no edit right, only a selected report.
                return !this.IsBusy && this.CurrentReport != null;
            }
        }

        #endregion

        #region SendReport (command)

        public ICommand SendReportCommand { get; }

        /// <summary>
        /// Renders the selected report to PDF through the controller and opens an email dialog with
        /// it attached. Any exception while building or showing the email becomes an error
        /// notification, and IsBusy is reset after the using block either way.
        /// </summary>
        private void SendReportCommandExecute()
        {
            var report = this.CurrentReport.Report;

            // no report data exist
            if (report.Data == null)
            {
                UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageNoReportFileAssignedError, MessageType.Error);
                return;
            }

            using (FastReport.Report fastReport = new FastReport.Report())
            {
                try
                {
                    this.IsBusy = true;

                    // create new email and attach report as pdf
                    EmailViewModel email;
                    // The email gets the project id in project-based modules, and in Resources for
                    // reports of type Order or List; all other cases get no project.
                    if (ModuleTypeHelper.GetProjectBasedModuleTypes().Contains(this.module))
                    {
                        email = new EmailViewModel(this.projectID);
                    }
                    else if (this.module == ModuleType.Resources && this.CurrentReport != null && Enum.TryParse(this.CurrentReport.ReportDataType, out ReportDataType rdt) && (rdt == ReportDataType.Order || rdt == ReportDataType.List))
                    {
                        email = new EmailViewModel(this.projectID);
                    }
                    else
                    {
                        email = new EmailViewModel(null);
                    }

                    string attachmentName = CMS.Tools.SystemTools.IO.GetValidFileName(report.Name + ".pdf");
                    var content = this.manager.GetReportAsPDF(this.CurrentReport.Report, null, this.projectID);
                    email.Attachments.Add(new MailAttachment(content, attachmentName));
                    ViewFactory.Instance.CreateView(email, true).ShowDialog();
                }
                catch (Exception exception)
                {
                    UserNotificationService.Instance.Notify(exception.Message, MessageType.Error);
                }
            }

            this.IsBusy = false;
        }

        private bool SendReportCommandCanExecute
        {
            get
            {
                // Depends on the SMTP right cached in the constructor, not on the edit right.
                return this.canSendMails && !this.IsBusy && this.CurrentReport != null;
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Null when no logos exist; otherwise the selected logo, else the first standard logo,
        /// else the first logo. Reading Logos may load the logos and set SelectedLogo first, so
        /// after a first load a standard logo is usually already selected.
        /// </summary>
        private Logo GetLogo()
        {
            // no logo available
            if (!this.Logos.Any())
            {
                return null;
            }

            // use selected logo
            if (this.SelectedLogo != null)
            {
                return this.SelectedLogo;
            }

            return this.Logos.FirstOrDefault(x => x.IsStandard) ?? this.Logos.First();
        }

        #endregion
    }
}
