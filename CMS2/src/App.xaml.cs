namespace CMS2
{
#pragma warning disable 0618
    using CMS.Config.Controllers;
    using CMS.Infrastructure.UserNotifications;
    using CMS.Log;
    using CMS.Log.Loggers;
    using CMS.Log.Providers;
    using CMS.Model;
    using CMS.Views.Acquisition;
    using CMS.Views.Addresses;
    using CMS.Views.Admin;
    using CMS.Views.ConcreteReports;
    using CMS.Views.DailyReports;
    using CMS.Views.Deficiencies;
    using CMS.Views.Drawings;
    using CMS.Views.Emails;
    using CMS.Views.General;
    using CMS.Views.Links;
    using CMS.Views.Meetings;
    using CMS.Views.Photos;
    using CMS.Views.Projects;
    using CMS.Views.QC;
    using CMS.Views.Reports;
    using CMS.Views.Time;
    using CMS.Views.Todo;
    using CMS.Views.Users;
    using CMS.ViewModels;
    using CMS.ViewModels.Acquisition;
    using CMS.ViewModels.Addresses;
    using CMS.ViewModels.Admin;
    using CMS.ViewModels.ConcreteReports;
    using CMS.ViewModels.DailyReports;
    using CMS.ViewModels.Deficiencies;
    using CMS.ViewModels.Drawings;
    using CMS.ViewModels.Emails;
    using CMS.ViewModels.General;
    using CMS.ViewModels.Links;
    using CMS.ViewModels.Meetings;
    using CMS.ViewModels.Photos;
    using CMS.ViewModels.Projects;
    using CMS.ViewModels.QC;
    using CMS.ViewModels.Reports;
    using CMS.ViewModels.Time;
    using CMS.ViewModels.Todo;
    using CMS.ViewModels.Users;
    using CMS.WPF;
    using CMS.WPF.Controls;
    using ES.Tools.Core;
    using ES.Tools.Core.MVVM;
    using CMS2.UserNotification;
    using CMS2.ViewModels;
    using CMS2.Views;
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Resources;
    using System.Windows.Threading;
    using MessageBox = CMS.WPF.Controls.MessageBox;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
  {
    /// <summary>
    /// Handles application startup with the command-line arguments in e.Args; the steps run in
    /// sequence on the UI thread, and each later step relies on what the earlier ones set up.
    /// </summary>
    void Application_Startup(object sender, StartupEventArgs e)
    {
      // The captions are assigned before anything else, so a message box shown during the rest of
      // startup, or by the unhandled-exception handler, already uses the localized Yes, No, OK,
      // Cancel and Error texts.
      MessageBox.Yes = CMS.ResX.CMS.Yes;
      MessageBox.No = CMS.ResX.CMS.No;
      MessageBox.OK = CMS.ResX.CMS.OK;
      MessageBox.Cancel = CMS.ResX.CMS.Cancel;
      MessageBox.Error = CMS.ResX.CMS.Error;

      // Services come first, so the steps below can resolve IPathResolver, IDBResolver and
      // IProgressProvider from the Services registry.
      RegisterServices();

      // Logging is set up before ForceVisualDesign, so the file logger is already registered when
      // ForceVisualDesign's catch block adds an exception entry to the LogBook.
      InitializeLog(e.Args);

      ForceVisualDesign();

      RegisterModules();
      RegisterViews();

      RegisterTodoViewModels();
      RegisterNotificationListeners();
    }

    /// <summary>
    /// Each service is registered under its interface type argument, so lookups must ask for
    /// IPathResolver, IDBResolver or IProgressProvider, not for the concrete classes.
    /// </summary>
    static void RegisterServices()
    {
      CMS.Tools.Infrastructure.Services.RegisterService<IPathResolver>(new DefaultPathResolver());

      CMS.Tools.Infrastructure.Services.RegisterService<IDBResolver>(new DefaultDBResolver());

      CMS.Tools.Infrastructure.Services.RegisterService<IProgressProvider>(new ProgressProvider());
    }

    internal static void RegisterModules()
    {
      ModuleFactory.Instance.RegisterModule(ModuleType.Acquisition, "pack://application:,,,/CMS.Views.Acquisition;component/DataTemplates.xaml");
      ModuleFactory.Instance.RegisterModule(ModuleType.Addresses, "pack://application:,,,/CMS.Views.Addresses;component/DataTemplates.xaml");
      ModuleFactory.Instance.RegisterModule(ModuleType.ConcreteReports, "pack://application:,,,/CMS.Views.ConcreteReports;component/DataTemplates.xaml");
      ModuleFactory.Instance.RegisterModule(ModuleType.DailyReports, "pack://application:,,,/CMS.Views.DailyReports;component/DataTemplates.xaml");
      ModuleFactory.Instance.RegisterModule(ModuleType.Deficiencies, "pack://application:,,,/CMS.Views.Deficiencies;component/DataTemplates.xaml");
      ModuleFactory.Instance.RegisterModule(ModuleType.Drawings, "pack://application:,,,/CMS.Views.Drawings;component/DataTemplates.xaml");
      ModuleFactory.Instance.RegisterModule(ModuleType.Emails, "pack://application:,,,/CMS.Views.Emails;component/DataTemplates.xaml");
      ModuleFactory.Instance.RegisterModule(ModuleType.Links, "pack://application:,,,/CMS.Views.Links;component/DataTemplates.xaml");
      ModuleFactory.Instance.RegisterModule(ModuleType.Meetings, "pack://application:,,,/CMS.Views.Meetings;component/DataTemplates.xaml");
      ModuleFactory.Instance.RegisterModule(ModuleType.Photos, "pack://application:,,,/CMS.Views.Photos;component/DataTemplates.xaml");
      ModuleFactory.Instance.RegisterModule(ModuleType.QC, "pack://application:,,,/CMS.Views.QC;component/DataTemplates.xaml");
      ModuleFactory.Instance.RegisterModule(ModuleType.Time, "pack://application:,,,/CMS.Views.Time;component/DataTemplates.xaml");
      ModuleFactory.Instance.RegisterModule(ModuleType.Todo, "pack://application:,,,/CMS.Views.Todo;component/DataTemplates.xaml");
      ModuleFactory.Instance.RegisterModule(ModuleType.Users, "pack://application:,,,/CMS.Views.Users;component/DataTemplates.xaml");
      ModuleFactory.Instance.RegisterModule(ModuleType.Projects, "pack://application:,,,/CMS.Views.Projects;component/DataTemplates.xaml");
      // Performance has no views assembly of its own: it uses CMS.Views.Projects, like the
      // Projects module, and differs only in the PerformanceDataTemplates.xaml file.
      ModuleFactory.Instance.RegisterModule(ModuleType.Performance, "pack://application:,,,/CMS.Views.Projects;component/PerformanceDataTemplates.xaml");
    }

    /// <summary>
    /// Each call pairs a view model type, the first type argument, with the window type that shows
    /// it, in the ViewFactory singleton. The list covers the dialogs of every module plus shared
    /// ones such as progress, login, license and print preview windows.
    /// </summary>
    internal static void RegisterViews()
    {
      ViewFactory.Instance.Register<ImportFromMobileViewModel, WindowImportFromMobile>();
      ViewFactory.Instance.Register<MultiEditOpportunitiesViewModel, WindowMultiEditOpportunities>();
      ViewFactory.Instance.Register<SubmissionResultViewModel, WindowSubmissionResult>();
      ViewFactory.Instance.Register<OpportunityItemViewModel, WindowOpportunityItem>();
      ViewFactory.Instance.Register<POCViewModel, WindowPOC>();
      ViewFactory.Instance.Register<EnterProjectDataViewModel, WindowEnterProjectData>();
      ViewFactory.Instance.Register<OpportunityViewModel, WindowOpportunity>();
      ViewFactory.Instance.Register<EditEmployeeDataViewModel, WindowEditEmployeeData>();
      ViewFactory.Instance.Register<EditEmployeePrivateDataViewModel, WindowEditEmployeePrivateData>();
      ViewFactory.Instance.Register<MergeCompaniesViewModel, WindowMergeCompanies>();
      ViewFactory.Instance.Register<MoveEmployeeViewModel, WindowMoveEmployee>();
      ViewFactory.Instance.Register<SelectCertificateTypesViewModel, WindowSelectCertificateTypes>();
      ViewFactory.Instance.Register<CompanyHierarchyViewModel, WindowCompanyHierarchy>();
      ViewFactory.Instance.Register<CompanyCertificateViewModel, WindowCompanyCertificate>();
      ViewFactory.Instance.Register<EmployeeCertificateViewModel, WindowEmployeeCertificate>();
      ViewFactory.Instance.Register<EditDepartmentsViewModel, WindowEditDepartments>();
      ViewFactory.Instance.Register<FindEmployeeViewModel, WindowFindEmployee>();
      ViewFactory.Instance.Register<EmployeeCertificatesViewModel, WindowEmployeeCertificates>();
      ViewFactory.Instance.Register<CompanyCertificatesViewModel, WindowCompanyCertificates>();
      ViewFactory.Instance.Register<EmployeeProjectsViewModel, WindowEmployeeProjects>();
      ViewFactory.Instance.Register<CompanyProjectsViewModel, WindowCompanyProjects>();
      ViewFactory.Instance.Register<CompanyViewModel, WindowCompany>();
      ViewFactory.Instance.Register<EmployeeViewModel, WindowEmployee>();
      ViewFactory.Instance.Register<RecycleBinViewModel, WindowRecycleBin>();
      ViewFactory.Instance.Register<QCTemplateViewModel, WindowQCTemplate>();
      ViewFactory.Instance.Register<EditDeficiencyStatusViewModel, WindowEditDeficiencyStatus>();
      ViewFactory.Instance.Register<EditOptionViewModel, WindowEditOption>();
      // This pair is keyed on the base class GetReplacementViewModelBase rather than on a concrete
      // subclass, like the attachment pairs further down.
      ViewFactory.Instance.Register<GetReplacementViewModelBase, WindowGetReplacement>();
      ViewFactory.Instance.Register<EditLetterViewModel, WindowEditLetter>();
      ViewFactory.Instance.Register<EditMachineViewModel, WindowEditMachine>();
      ViewFactory.Instance.Register<OptionsViewModel, WindowOptions>();
      ViewFactory.Instance.Register<ImportRegisterViewModel, WindowImportRegister>();
      ViewFactory.Instance.Register<ConcreteTypeViewModel, WindowConcreteType>();
      ViewFactory.Instance.Register<ExpositionClassesViewModel, WindowExpositionClasses>();
      ViewFactory.Instance.Register<SplitDeliverySlipViewModel, WindowSplitDeliverySlip>();
      ViewFactory.Instance.Register<PlacementViewModel, WindowPlacement>();
      ViewFactory.Instance.Register<ConcreteRegisterViewModel, WindowConcreteRegister>();
      ViewFactory.Instance.Register<ConcreteTestViewModel, WindowConcreteTest>();
      ViewFactory.Instance.Register<DeliverySlipFastEntryViewModel, WindowDeliverySlipFastEntry>();
      ViewFactory.Instance.Register<DeliverySlipViewModel, WindowDeliverySlip>();
      ViewFactory.Instance.Register<MultiWeatherLookupViewModel, WindowMultiWeatherLookup>();
      ViewFactory.Instance.Register<WeatherLookupViewModel, WindowWeatherLookup>();
      ViewFactory.Instance.Register<InstructionViewModel, WindowInstruction>();
      ViewFactory.Instance.Register<MultiEditDailyReportsViewModel, WindowMultiEditDailyReports>();
      ViewFactory.Instance.Register<MachineOperationViewModel, WindowMachineOperation>();
      ViewFactory.Instance.Register<MaterialDeliveryViewModel, WindowMaterialDelivery>();
      ViewFactory.Instance.Register<WorkerViewModel, WindowWorker>();
      ViewFactory.Instance.Register<WorkItemViewModel, WindowWorkItem>();
      ViewFactory.Instance.Register<MachineViewModel, WindowMachine>();
      ViewFactory.Instance.Register<DistortionViewModel, WindowDistortion>();
      ViewFactory.Instance.Register<DailyReportsOverviewViewModel, WindowDailyReportsOverview>();
      ViewFactory.Instance.Register<MachinesViewModel, WindowMachines>();
      ViewFactory.Instance.Register<DailyReportViewModel, WindowDailyReport>();
      // MeetingViewModel exists in both CMS.ViewModels.DailyReports and CMS.ViewModels.Meetings,
      // and WindowMeeting exists in both view namespaces. All four namespaces are imported, so the
      // short names would be ambiguous and would not compile. The full names keep the daily report
      // pair apart from the meetings pair registered later.
      ViewFactory.Instance.Register<CMS.ViewModels.DailyReports.MeetingViewModel, CMS.Views.DailyReports.WindowMeeting>();
      ViewFactory.Instance.Register<DeficiencyStatusViewModel, WindowDeficiencyStatus>();
      ViewFactory.Instance.Register<SerialLetterWizardViewModel, WindowSerialLetterWizard>();
      ViewFactory.Instance.Register<MultiEditDeficienciesViewModel, WindowMultiEditDeficiencies>();
      ViewFactory.Instance.Register<DeficienciesOverviewViewModel, WindowDeficienciesOverview>();
      ViewFactory.Instance.Register<DeficiencyOccasionsViewModel, WindowDeficiencyOccasions>();
      ViewFactory.Instance.Register<DeficiencyOccasionViewModel, WindowDeficiencyOccasion>();
      ViewFactory.Instance.Register<DeficiencyViewModel, WindowDeficiency>();
      ViewFactory.Instance.Register<DrawingChangeViewModel, WindowDrawingChange>();
      ViewFactory.Instance.Register<DrawingOptionsViewModel, WindowDrawingOptions>();
      ViewFactory.Instance.Register<DrawingVersionViewModel, WindowDrawingVersion>();
      ViewFactory.Instance.Register<DrawingViewModel, WindowDrawing>();
      ViewFactory.Instance.Register<GetOptionViewModel, WindowGetOption>();
      ViewFactory.Instance.Register<MultiEditDrawingsViewModel, WindowMultiEditDrawings>();
      ViewFactory.Instance.Register<PasswordViewModel, WindowPassword>();
      ViewFactory.Instance.Register<PreviewViewModel, FormPreview>();
      ViewFactory.Instance.Register<SelectDrawingsViewModel, WindowSelectDrawings>();
      ViewFactory.Instance.Register<SelectEmailAttachmentsViewModel, WindowSelectEmailAttachments>();
      ViewFactory.Instance.Register<SelectFileViewModel, WindowSelectFile>();
      ViewFactory.Instance.Register<SendDrawingsViewModel, WindowSendDrawings>();
      ViewFactory.Instance.Register<SendingDrawingViewModel, WindowSendingDrawing>();
      ViewFactory.Instance.Register<SendingItemsViewModel, WindowSendingItems>();
      ViewFactory.Instance.Register<EmailViewModel, WindowEmail>();
      ViewFactory.Instance.Register<EmailListViewModel, WindowEmailList>();
      ViewFactory.Instance.Register<EmailListItemViewModel, WindowEmailListItem>();
      ViewFactory.Instance.Register<EmailListsViewModel, WindowEmailLists>();
      ViewFactory.Instance.Register<SignatureViewModel, WindowSignature>();
      ViewFactory.Instance.Register<EditFiltersViewModel, WindowEditFilters>();
      ViewFactory.Instance.Register<EditColumnsViewModel, WindowEditColumns>();
      ViewFactory.Instance.Register<GetDateViewModel, WindowGetDate>();
      ViewFactory.Instance.Register<AboutViewModel, WindowAbout>();
      ViewFactory.Instance.Register<ApplicationSettingsViewModel, WindowApplicationSettings>();
      ViewFactory.Instance.Register<GetTextViewModel, WindowGetText>();
      ViewFactory.Instance.Register<MessagesViewModel, WindowMessages>();
      // AttachmentsViewModelBase and EditAttachmentDataViewModelBase are also registered under
      // their base types, so one window serves whatever view models share each base.
      ViewFactory.Instance.Register<AttachmentsViewModelBase, WindowAttachments>();
      ViewFactory.Instance.Register<EditAttachmentDataViewModelBase, WindowEditAttachmentData>();
      ViewFactory.Instance.Register<GetColumnViewModel, WindowGetColumn>();
      ViewFactory.Instance.Register<ProgressViewModel, WindowProgress>();
      ViewFactory.Instance.Register<CircularProgressViewModel, WindowCircularProgress>();
      ViewFactory.Instance.Register<FileDownloadViewModel, WindowFileDownloadProgress>();
      ViewFactory.Instance.Register<FileUploadViewModel, WindowFileUploadProgress>();
      ViewFactory.Instance.Register<LicenseViewModel, WindowLicense>();
      ViewFactory.Instance.Register<ShowLicenseViewModel, WindowShowLicense>();
      ViewFactory.Instance.Register<SelectEmployeesViewModel, WindowSelectEmployees>();
      ViewFactory.Instance.Register<SelectCompaniesViewModel, WindowSelectCompanies>();
      ViewFactory.Instance.Register<ChangePasswordViewModel, WindowChangePassword>();
      ViewFactory.Instance.Register<LoginViewModel, WindowLogin>();
      ViewFactory.Instance.Register<SelectProjectViewModel, WindowSelectProject>();
      ViewFactory.Instance.Register<LinkViewModel, WindowLink>();
      ViewFactory.Instance.Register<MultiEditLinksViewModel, WindowMultiEditLinks>();
      ViewFactory.Instance.Register<CMS.ViewModels.Meetings.MeetingViewModel, CMS.Views.Meetings.WindowMeeting>();
      ViewFactory.Instance.Register<MeetingItemViewModel, WindowMeetingItem>();
      ViewFactory.Instance.Register<SelectMeetingItemViewModel, WindowSelectMeetingItem>();
      ViewFactory.Instance.Register<ContinueMeetingOptionsViewModel, WindowContinueMeetingOptions>();
      ViewFactory.Instance.Register<SelectTemplateViewModel, WindowSelectTemplate>();
      ViewFactory.Instance.Register<PhotoDownloadViewModel, WindowPhotoDownloadProgress>();
      ViewFactory.Instance.Register<PhotoUploadViewModel, WindowPhotoUploadProgress>();
      ViewFactory.Instance.Register<UploadPhotosViewModel, WindowUploadPhotos>();
      ViewFactory.Instance.Register<SelectPhotosViewModel, WindowSelectPhotos>();
      ViewFactory.Instance.Register<PhotoViewModel, WindowPhoto>();
      ViewFactory.Instance.Register<PhotoPreviewViewModel, WindowPhotoPreview>();
      ViewFactory.Instance.Register<ImageEditorViewModel, WindowImageEditor>();
      ViewFactory.Instance.Register<MultiEditPhotosViewModel, WindowMultiEditPhotos>();
      ViewFactory.Instance.Register<SelectWBSItemViewModel, WindowSelectWBSItem>();
      ViewFactory.Instance.Register<AcknowledgmentViewModel, WindowAcknowledgment>();
      ViewFactory.Instance.Register<WarrantyViewModel, WindowWarranty>();
      ViewFactory.Instance.Register<CurrencyViewModel, WindowCurrency>();
      ViewFactory.Instance.Register<AddPerformanceMonthViewModel, WindowAddPerformanceMonth>();
      ViewFactory.Instance.Register<RequestAcknowledgmentViewModel, WindowRequestAcknowledgment>();
      ViewFactory.Instance.Register<ProjectSetupViewModel, WindowProjectSetup>();
      ViewFactory.Instance.Register<ProjectAssignmentsViewModel, WindowProjectAssignments>();
      ViewFactory.Instance.Register<ProjectOptionsViewModel, WindowProjectOptions>();
      ViewFactory.Instance.Register<FilterSortGroupViewModel, WindowFilterSortGroup>();
      ViewFactory.Instance.Register<ContractViewModel, WindowContract>();
      ViewFactory.Instance.Register<WarrantiesViewModel, WindowWarranties>();
      ViewFactory.Instance.Register<CurrenciesViewModel, WindowCurrencies>();
      ViewFactory.Instance.Register<ModificationsViewModel, WindowModifications>();
      ViewFactory.Instance.Register<ModificationViewModel, WindowModification>();
      ViewFactory.Instance.Register<ContractsViewModel, WindowContracts>();
      ViewFactory.Instance.Register<MultiEditProjectsViewModel, WindowMultiEditProjects>();
      ViewFactory.Instance.Register<ExportProjectViewModel, WindowExportProject>();
      ViewFactory.Instance.Register<ExecutingCompaniesViewModel, WindowExecutingCompanies>();
      ViewFactory.Instance.Register<EvaluationsViewModel, WindowEvaluations>();
      ViewFactory.Instance.Register<ProjectOverviewViewModel, WindowProjectOverview>();
      ViewFactory.Instance.Register<TrendAnalysisViewModel, FormTrendAnalysis>();
      ViewFactory.Instance.Register<ProjectViewModel, WindowProject>();
      ViewFactory.Instance.Register<GetCredentialsViewModel, WindowGetCredentials>();
      ViewFactory.Instance.Register<AddQCItemsFromLibraryViewModel, WindowAddQCItemsFromLibrary>();
      ViewFactory.Instance.Register<AddQCItemsFromServerViewModel, WindowAddQCItemsFromServer>();
      ViewFactory.Instance.Register<SelectPhaseAndTradeViewModel, WindowSelectPhaseAndTrade>();
      ViewFactory.Instance.Register<AddQCTemplateViewModel, WindowAddQCTemplate>();
      ViewFactory.Instance.Register<QCItemViewModel, WindowQCItem>();
      ViewFactory.Instance.Register<QCListViewModel, WindowQCList>();
      ViewFactory.Instance.Register<QCMatrixViewModel, WindowQCMatrix>();
      ViewFactory.Instance.Register<PrintPreviewViewModel, WindowPrintPreview>();
      ViewFactory.Instance.Register<PageSettingsViewModel, WindowPageSettings>();
      ViewFactory.Instance.Register<EditReportTranslationViewModel, WindowEditReportTranslation>();
      ViewFactory.Instance.Register<SelectReportLanguageViewModel, WindowSelectReportLanguage>();
      ViewFactory.Instance.Register<ReportDataViewModel, WindowReportData>();
      ViewFactory.Instance.Register<ReportsViewModel, WindowReports>();
      ViewFactory.Instance.Register<LoginsViewModel, WindowLogins>();
      // SerialViewModel and WindowSerial: no folder holds either, and nothing opens them (README).
      // ViewFactory.Instance.Register<SerialViewModel, WindowSerial>();
      ViewFactory.Instance.Register<UserViewModel, WindowUser>();
      ViewFactory.Instance.Register<RolesViewModel, WindowRoles>();
      ViewFactory.Instance.Register<RoleViewModel, WindowRole>();
      ViewFactory.Instance.Register<StandardsViewModel, WindowStandards>();
      // PerformanceViewModel and WindowPerformance exist in both the Projects and Time namespaces
      // and need full names for the same reason as the meeting pairs. This line registers the
      // Projects pair.
      ViewFactory.Instance.Register<CMS.ViewModels.Projects.PerformanceViewModel, CMS.Views.Projects.WindowPerformance>();
      // The time module's bookings dialog (TimeViewModel's Add/EditPerformanceCommand).
      ViewFactory.Instance.Register<CMS.ViewModels.Time.PerformanceViewModel, CMS.Views.Time.WindowPerformance>();
      ViewFactory.Instance.Register<DayViewModel, WindowDay>();
      ViewFactory.Instance.Register<PerformanceControlViewModel, WindowPerformanceControl>();
      ViewFactory.Instance.Register<TimeControlViewModel, WindowTimeControl>();
      ViewFactory.Instance.Register<EditTodoItemsViewModel, WindowEditTodoItems>();
      ViewFactory.Instance.Register<TodoItemViewModel, WindowTodoItem>();
    }

    internal static void RegisterTodoViewModels()
    {
      TodoViewModelFactory.Instance.RegisterViewModel<EditTodoItemsViewModel>();

      TodoViewModelFactory.Instance.RegisterModule(ModuleType.Deficiencies);
      TodoViewModelFactory.Instance.RegisterModule(ModuleType.Meetings);
    }

    static void RegisterNotificationListeners()
    {
      // A single MessageBoxNotificationListener is the only listener this method registers with
      // UserNotificationService.
      UserNotificationService.Instance.RegisterListener(new MessageBoxNotificationListener());
    }

    /// <summary>
    /// Merges the Aero theme dictionary into the application's resources. Any failure is logged and
    /// startup goes on without the merged dictionary.
    /// </summary>
    void ForceVisualDesign()
    {
      try
      {
        // this code takes the visual design "external" to not break any import dependencies.
        Uri uri = new Uri("PresentationFramework.Aero;V3.0.0.0;31bf3856ad364e35;component\\themes/aero.normalcolor.xaml", UriKind.Relative);
        // LoadComponent reads the relative URI as
        // AssemblyName;Version;PublicKeyToken;component/path, here the aero.normalcolor.xaml
        // dictionary inside PresentationFramework.Aero. Styles in the application's merged
        // dictionaries take precedence over the system theme's default styles, so the Aero look
        // applies across all windows.
        Resources.MergedDictionaries.Add(Application.LoadComponent(uri) as ResourceDictionary);
      }
      catch (Exception ex)
      {
        // silently log error
        LogBook.Instance.Add(new ExceptionLogProvider(ex));
      }
    }

    /// <summary>
    /// Registers the file logger and sets the log detail level from the startup arguments, then
    /// writes a start entry.
    /// </summary>
    static void InitializeLog(string[] args)
    {
      // The file logger is registered before the arguments are read, so the start entry at the end
      // of this method has a logger to go to.
      LogBook.Instance.RegisterLogger(new SimpleFileLogger(Globals.LogFileName, true));

      // The else pairs with the inner if, not with the args.Any() check. "/extreme" is therefore
      // tested only when neither "/full" nor "/debug" is present: "/debug /extreme" gives Full,
      // and "/EXTREME" alone gives Extreme, because ToLower makes the match case-insensitive. With
      // no arguments, or none that match, LogDetail keeps the LogBook's existing value.
      if (args.Any())
        // is someone trying to start the client in debug mode i.e. with full detail logging enabled, if so honor the request
        if (args.Any(x => x.ToLower() == "/full") || args.Any(x => x.ToLower() == "/debug"))
          LogBook.Instance.LogDetail = CMS.Log.LogDetail.Full;
        else if (args.Any(x => x.ToLower() == "/extreme"))
          LogBook.Instance.LogDetail = CMS.Log.LogDetail.Extreme;

      // The start entry is added at LogDetail.Full, the same level that "/full" and "/debug"
      // select.
      LogBook.Instance.Add(Globals.ApplicationLongName + " started.", LogDetail.Full);
    }

    /// <summary>
    /// Runs when the application shuts down, before the Exit event is raised.
    /// </summary>
    protected override void OnExit(ExitEventArgs e)
    {
      // The MainViewModel singleton is disposed before base.OnExit, while the application object
      // is still running its exit sequence.
      MainViewModel.Instance.Dispose();

      // Once the handler is detached, exceptions raised on the dispatcher after this point no
      // longer close the user session or show the error box.
      DispatcherUnhandledException -= Application_DispatcherUnhandledException;

      // base.OnExit raises the Exit event for any subscribers, so it comes last, after the app's
      // own cleanup.
      base.OnExit(e);
    }

    #region Exception event handling

    /// <summary>
    /// Handles an exception that reached the dispatcher without being caught. It closes the
    /// session, logs the exception and shows its details. e.Handled is left false, so WPF still
    /// treats the exception as unhandled once this method returns.
    /// </summary>
    void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
      // The session for the current login is closed first, before the null check, so it is closed
      // even when no exception object is attached.
      ConfigController.CloseUserSession(MainViewModel.Instance.LoginName);

      if (e.Exception != null)
      {
        // The text is built as message, then only the first inner exception's message, then the
        // stack trace, each on its own line. For example, an exception "Save failed" with inner
        // "Timeout" gives "Save failed", "Timeout" and then the stack trace lines.
        string exceptionText = "";
        exceptionText += e.Exception.Message;

        if (e.Exception.InnerException != null)
          exceptionText += Environment.NewLine + e.Exception.InnerException.Message;

        exceptionText += Environment.NewLine + e.Exception.StackTrace;

        // The whole exception goes to the log through ExceptionLogProvider, separately from the
        // text built above.
        LogBook.Instance.Add(new ExceptionLogProvider(e.Exception));

        // The caption is the exception's full type name, and OK is the only button, so the box
        // gives information and offers no choice.
        MessageBox.Show(exceptionText, e.Exception.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
      }
    }

    #endregion Exception event handling

    #region AutoEditGrids

    /// <summary>
    /// Starts editing a data grid cell on the first left click, not the usual second one. It runs
    /// in the tunneling preview phase, before the cell handles the click, and e.Handled is not set,
    /// so the click still reaches the cell afterward.
    /// </summary>
    private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // The cast gives null when the sender is not a DataGridCell, and the check below then skips
      // all the work.
      DataGridCell dgc = sender as DataGridCell;

      // Cells that are already editing are left alone, so clicks inside an open editor reach its
      // controls unchanged; read-only cells are never put into edit mode.
      if (dgc != null && !dgc.IsEditing && !dgc.IsReadOnly)
      {
        // The cell itself gets focus only when its content is not already focused. If the content
        // is not a FrameworkElement, the cell's own focus state decides.
        if (dgc.Content is FrameworkElement c)
        {
          if (!c.IsFocused)
            dgc.Focus();
        }
        else if (!dgc.IsFocused)
          dgc.Focus();

        // The enclosing DataGrid is found with WPFTreeHelper.GetVisualParent. If none is found,
        // selection is skipped but the cell still enters edit mode below.
        DataGrid parentGrid = WPFTreeHelper.GetVisualParent<DataGrid>(dgc);
        if (parentGrid != null)
        {
          // In Cell or CellOrRowHeader selection mode the clicked cell itself is selected. In
          // FullRow mode a cell cannot be selected alone, so its row is selected instead.
          if (parentGrid.SelectionUnit != DataGridSelectionUnit.FullRow)
          {
            if (!dgc.IsSelected)
              dgc.IsSelected = true;
          }
          else
          {
            // The row is found the same way as the grid, and it is selected only if it is not
            // already selected.
            DataGridRow dgr = WPFTreeHelper.GetVisualParent<DataGridRow>(dgc);
            if (dgr != null && !dgr.IsSelected)
              dgr.IsSelected = true;
          }
        }

        // Setting IsEditing switches the cell to its editing template at once. This is what saves
        // the user the second click.
        dgc.IsEditing = true;
      }
    }

    #endregion AutoEditGrids
  }
}
