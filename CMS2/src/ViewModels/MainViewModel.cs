using CMS.Controllers;
using CMS.Controllers.Configuration.Definitions;
using CMS.Controllers.Intranet;
using CMS.Controllers.License;
using CMS.Controllers.Users;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.Model.Helpers;
using CMS.Tools.General;
using CMS.Tools.Infrastructure;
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
using CMS.ViewModels.Ribbon;
using CMS.ViewModels.Time;
using CMS.ViewModels.Todo;
using CMS.ViewModels.Users;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace CMS2.ViewModels
{
    /// <summary>
    /// The client's main view model: the login and the user's session, the modules of the main menu
    /// opened as tabs under their licences, the current project, the ribbon's tools, the intranet
    /// front page and the progress of the modules.
    /// </summary>
    public class MainViewModel : ViewModel
    {
        #region Fields

        private static readonly Lazy<MainViewModel> instance = new Lazy<MainViewModel>(() => new MainViewModel());

        /// <summary>
        /// The modules of the main menu, in its order; the performance module is started by the
        /// projects module.
        /// </summary>
        private static readonly Dictionary<ModuleType, Func<IModuleViewModelBase>> modules = new Dictionary<ModuleType, Func<IModuleViewModelBase>>
        {
            [ModuleType.Projects] = () => new ProjectsViewModel(),
            [ModuleType.Addresses] = () => new AddressesViewModel(),
            [ModuleType.Acquisition] = () => new AcquisitionViewModel(),
            [ModuleType.DailyReports] = () => new DailyReportsViewModel(),
            [ModuleType.ConcreteReports] = () => new ConcreteReportsViewModel(),
            [ModuleType.Deficiencies] = () => new DeficienciesViewModel(),
            [ModuleType.Drawings] = () => new DrawingsViewModel(),
            [ModuleType.Meetings] = () => new MeetingsViewModel(),
            [ModuleType.Photos] = () => new PhotosViewModel(),
            [ModuleType.QC] = () => new QCViewModel(),
            [ModuleType.Links] = () => new LinksViewModel(),
            [ModuleType.Emails] = () => new EmailsViewModel(),
            [ModuleType.Time] = () => new TimeViewModel(),
            [ModuleType.Todo] = () => new TodoViewModel(),
            [ModuleType.Users] = () => new UsersViewModel(),
        };

        private IModuleViewModelBase activeTab;
        private bool menuIsOpen;
        private BarLocation projectBarLocation;
        private Project currentProject;
        private IProgressProvider progress;
        private readonly HashSet<ModuleType> licensedModules = new HashSet<ModuleType>();

        #endregion Fields

        #region Constructor

        private MainViewModel()
        {
            CloseCommand = new ActionCommand(param => CloseCommandExecute(param as MainWindowCloseResult));
            Tabs.CollectionChanged += Tabs_CollectionChanged;
        }

        #endregion Constructor

        #region Events

        /// <summary>
        /// Raised when the login ends: true when the user logged in.
        /// </summary>
        public event EventHandler<ItemEventArgs<bool>> LoginCompleted;

        /// <summary>
        /// Raised to show (true) or hide (false) the intranet front page.
        /// </summary>
        public event EventHandler<ItemEventArgs<bool>> ShowIntranet;

        /// <summary>
        /// Raised when the user chose another theme in the application settings.
        /// </summary>
        public event EventHandler ThemeChanged;

        #endregion Events

        #region Properties

        public static MainViewModel Instance => instance.Value;

        public string Title => Globals.ApplicationLongName;

        /// <summary>
        /// Gets the user logged in; null before the login.
        /// </summary>
        public string LoginName { get; private set; }

        /// <summary>
        /// Gets the modules open as tabs.
        /// </summary>
        public ObservableCollection<IModuleViewModelBase> Tabs { get; } = new ObservableCollection<IModuleViewModelBase>();

        public IModuleViewModelBase ActiveTab
        {
            get => activeTab;
            set
            {
                if (activeTab != value)
                {
                    activeTab = value;
                    OnPropertyChanged(() => ActiveTab);
                }
            }
        }

        /// <summary>
        /// Gets the main menu: a module the user may open, each.
        /// </summary>
        public List<MainMenuItemModel> MainMenuItems { get; private set; }

        /// <summary>
        /// Gets or sets whether the main menu stays in place; otherwise it opens as a popup after
        /// the login.
        /// </summary>
        public bool MainMenuDocked { get; set; }

        public bool MenuIsOpen
        {
            get => menuIsOpen;
            set
            {
                if (menuIsOpen != value)
                {
                    menuIsOpen = value;
                    if (value && LoginName != null)
                    {
                        RefreshLicences();
                    }
                    OnPropertyChanged(() => MenuIsOpen);
                }
            }
        }

        public BarLocation ProjectBarLocation
        {
            get => projectBarLocation;
            set
            {
                if (projectBarLocation != value)
                {
                    projectBarLocation = value;
                    OnPropertyChanged(() => ProjectBarLocation);
                }
            }
        }

        /// <summary>
        /// Gets the projects the user sees, for the project bar.
        /// </summary>
        public List<Project> Projects { get; private set; }

        /// <summary>
        /// Gets or sets the project the project-based modules work on; their open tabs are opened
        /// again for the project chosen.
        /// </summary>
        public Project CurrentProject
        {
            get => currentProject;
            set
            {
                if (currentProject != value)
                {
                    currentProject = value;
                    UserSession.Instance.CurrentProjectID = value?.ID;
                    OnPropertyChanged(() => CurrentProject);
                    foreach (var tab in Tabs.Where(x => x.IsProjectBased).ToList())
                    {
                        Tabs.Remove(tab);
                        if (value != null)
                        {
                            OpenModule(tab.Module);
                        }
                    }
                    RefreshMainMenu();
                }
            }
        }

        /// <summary>
        /// Gets the intranet front page; null before the login.
        /// </summary>
        public IntranetViewModel FrontPageViewModel { get; private set; }

        /// <summary>
        /// Gets whether the user may see the intranet front page.
        /// </summary>
        public bool CanShowFrontPage { get; private set; }

        public double ProgressValue => progress?.Value ?? 0;

        public bool IsProgressVisible => progress?.IsVisible ?? false;

        /// <summary>
        /// Asks whether the main window may close; its parameter, a <see cref="MainWindowCloseResult"/>,
        /// gets the answer.
        /// </summary>
        public ICommand CloseCommand { get; }

        #endregion Properties

        #region Login and logout

        /// <summary>
        /// Shows the login dialog until the user logs in or cancels, then starts the session and
        /// raises <see cref="LoginCompleted"/>.
        /// </summary>
        public void Login()
        {
            var viewModel = new LoginViewModel();
            var success = false;
            while (!success && ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true)
            {
                success = Login(viewModel);
            }

            if (success)
            {
                progress = Services.GetService<IProgressProvider>();
                if (progress != null)
                {
                    progress.Changed += (sender, args) =>
                    {
                        OnPropertyChanged(() => ProgressValue);
                        OnPropertyChanged(() => IsProgressVisible);
                    };
                }

                FrontPageViewModel = new IntranetViewModel();
                using (var intranet = new IntranetController(LoginName))
                {
                    CanShowFrontPage = intranet.CanShow();
                }
                using (var projects = new GeneralController(LoginName))
                {
                    Projects = projects.GetProjects();
                }
                currentProject = Projects.FirstOrDefault(x => x.ID == UserSession.Instance.CurrentProjectID);
                RefreshMainMenu();
            }

            LoginCompleted?.Invoke(this, new ItemEventArgs<bool>(success));
        }

        /// <summary>
        /// Logs in with the connection, user, password and language of the login dialog: checks the
        /// password, starts the user's session (online, the login recorded), keeps the dialog's
        /// choices and synchronizes the licence. False, with the user told why, when the
        /// connection is unknown or the password wrong.
        /// </summary>
        public bool Login(LoginViewModel login)
        {
            if (!Config.SetCurrentConnection(login.CurrentDatabase))
            {
                UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageConnectionNotFoundError, MessageType.Error);
                return false;
            }

            using (var controller = new UserController())
            {
                controller.DataError += (sender, args) => UserNotificationService.Instance.Notify(args.Message, MessageType.Error);
                if (!controller.IsPasswordValid(login.CurrentUser, login.CurrentPassword))
                {
                    UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageWrongUserNameOrPasswordError, MessageType.Error);
                    return false;
                }

                controller.SetUserData(login.CurrentUser, login.CurrentPassword, login.CurrentLanguage);
                controller.AddLogin(UserSession.Instance.UserName);
                controller.OpenSession(UserSession.Instance.UserName);
            }

            LoginName = UserSession.Instance.UserName;
            OnPropertyChanged(() => LoginName);
            login.Save();
            UserSettingsHelper.Save();

            using (var licenses = new LicenseController())
            {
                licenses.DataError += (sender, args) => UserNotificationService.Instance.Notify(args.Message, MessageType.Warning);
                licenses.SyncLicense(false);
            }

            return true;
        }

        /// <summary>
        /// Keeps the user's settings and closes the user's session: the user goes offline and the
        /// licences the user holds are released.
        /// </summary>
        public void Logout()
        {
            if (LoginName == null)
            {
                return;
            }

            UserSettingsHelper.Save();
            using (var controller = new UserController())
            {
                controller.CloseSession(LoginName);
                controller.SaveChanges();
            }
        }

        /// <summary>
        /// The window may close when the user confirms and every tab has saved what it holds.
        /// </summary>
        private void CloseCommandExecute(MainWindowCloseResult result)
        {
            result.Close = UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageCloseApplicationQuestion, MessageType.Question) == true;
            if (result.Close)
            {
                foreach (var tab in Tabs)
                {
                    tab.SaveColumns();
                }
            }
        }

        #endregion Login and logout

        #region Modules

        private void RefreshMainMenu()
        {
            RefreshLicences();
            using (var controller = new UserController())
            {
                MainMenuItems = modules.Keys
                    .Where(x => controller.CanOpenModule(LoginName, x, UserSession.Instance.CurrentProjectID))
                    .Select(x => new MainMenuItemModel(x, new ActionCommand<object>(param => OpenModule(x), param => CanOpenModule(x))))
                    .ToList();
            }
            OnPropertyChanged(() => MainMenuItems);
        }

        /// <summary>
        /// A project-based module needs a current project; each module needs a licence the user
        /// holds or one that is free.
        /// </summary>
        private bool CanOpenModule(ModuleType module)
        {
            return (!ModuleTypeHelper.GetProjectBasedModuleTypes().Contains(module) || UserSession.Instance.CurrentProjectID != null)
                && licensedModules.Contains(module);
        }

        /// <summary>
        /// Reads the modules with a licence for the user, one the user holds or a free one: when the
        /// menu is built or opened and when a tab opens or closes, not each time the menu's commands
        /// are asked whether they can run. The performance module, which the projects start, is read
        /// with them.
        /// </summary>
        private void RefreshLicences()
        {
            licensedModules.Clear();
            var user = GetUser();
            using (var licenses = new LicenseController())
            {
                licensedModules.UnionWith(modules.Keys.Append(ModuleType.Performance).Where(x => LicenseController.UserHasLicense(x, user) || licenses.LicenseAvailable(x)));
            }
        }

        public void OpenModule(ModuleType module)
        {
            OpenModule(module, modules[module]);
        }

        /// <summary>
        /// Shows the module's tab, opening it first when the user's roles open the module and it
        /// has a licence for the user: the licence is taken for the user.
        /// </summary>
        private void OpenModule(ModuleType module, Func<IModuleViewModelBase> createTab)
        {
            MenuIsOpen = MainMenuDocked;
            var tab = Tabs.FirstOrDefault(x => x.Module == module);
            if (tab == null)
            {
                RefreshLicences();
                bool allowed;
                using (var controller = new UserController())
                {
                    allowed = controller.CanOpenModule(LoginName, module, UserSession.Instance.CurrentProjectID);
                }
                if (!allowed || !CanOpenModule(module))
                {
                    UserNotificationService.Instance.Notify(CMS.ResX.CMS.MessageNoLicenseAvailableError, MessageType.Error);
                    return;
                }

                tab = createTab();
                tab.Title = ModuleTypeHelper.GetName(module);
                Tabs.Add(tab);
            }

            ActiveTab = tab;
            ShowIntranet?.Invoke(this, new ItemEventArgs<bool>(false));
        }

        private User GetUser()
        {
            using (var users = new UsersController(LoginName))
            {
                return users.GetUser(LoginName);
            }
        }

        /// <summary>
        /// An opened tab takes its module's licence, reports its progress and may start a further
        /// module (the projects start the performance); a closed one gives the licence back.
        /// </summary>
        private void Tabs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            using (var licenses = new LicenseController())
            {
                foreach (IModuleViewModelBase tab in e.NewItems ?? new IModuleViewModelBase[0])
                {
                    licenses.TakeLicense(tab.Module, LoginName);
                    tab.StartProgress += Tab_StartProgress;
                    tab.Progress += Tab_Progress;
                    tab.EndProgress += Tab_EndProgress;
                    tab.StartMainModule += Tab_StartMainModule;
                }

                foreach (IModuleViewModelBase tab in e.OldItems ?? new IModuleViewModelBase[0])
                {
                    licenses.ReleaseLicense(tab.Module, LoginName);
                    tab.SaveColumns();
                    tab.UnregisterEvents();
                    (tab as IDisposable)?.Dispose();
                }
            }

            RefreshLicences();
            if (ActiveTab != null && !Tabs.Contains(ActiveTab))
            {
                ActiveTab = Tabs.LastOrDefault();
            }
        }

        private void Tab_StartProgress(object sender, EventArgs e) => progress?.Start();

        private void Tab_Progress(object sender, ProgressEventArgs e) => progress?.Report(e.Progress);

        private void Tab_EndProgress(object sender, EventArgs e) => progress?.End();

        private void Tab_StartMainModule(object sender, ItemEventArgs<IModuleViewModelBase> e)
        {
            OpenModule(e.Item.Module, () => e.Item);
        }

        #endregion Modules

        #region Tools

        /// <summary>
        /// The ribbon's tools: the application settings, the user's password, messages, the import
        /// from a mobile device, the export of the active module's list, about and licence, the
        /// intranet and, for administrators, the options and the recycle bin.
        /// </summary>
        public IList<GroupDefinition> GetRibbonToolsTabItems()
        {
            var groups = new List<GroupDefinition>
            {
                new GroupDefinition(CMS.ResX.CMS.Settings, null,
                    new ButtonDefinition(CMS.ResX.CMS.ApplicationSettings, new ActionCommand(ShowApplicationSettings), "Options", RibbonItemSize.Default, CMS.ResX.CMS.ApplicationSettings),
                    new ButtonDefinition(CMS.ResX.CMS.ChangePassword, new ActionCommand(ChangePassword), "Lock", RibbonItemSize.Default, CMS.ResX.CMS.ChangePassword),
                    new ButtonDefinition(CMS.ResX.CMS.ProjectSetup, new ActionCommand(ShowProjectSetup, () => CurrentProject != null), "Projects", RibbonItemSize.Default, CMS.ResX.CMS.ProjectSetup),
                    new ButtonDefinition(CMS.ResX.CMS.ImportFromMobile, new ActionCommand(() => ShowDialog(new ImportFromMobileViewModel())), "Download", RibbonItemSize.Default, CMS.ResX.CMS.ImportFromMobile),
                    new ButtonDefinition(CMS.ResX.CMS.Export, new ActionCommand(() => ActiveTab.ExportDataCommand.Execute(null), () => ActiveTab?.ExportDataCommand.CanExecute(null) == true), "WebExport", RibbonItemSize.Default, CMS.ResX.CMS.ExportTooltip)),
                new GroupDefinition(CMS.ResX.CMS.Help, null,
                    new ButtonDefinition(CMS.ResX.CMS.Intranet, new ActionCommand(() => ShowIntranet?.Invoke(this, new ItemEventArgs<bool>(true)), () => CanShowFrontPage), "Links", RibbonItemSize.Default, CMS.ResX.CMS.Intranet),
                    new ButtonDefinition(CMS.ResX.CMS.About, new ActionCommand(() => ShowDialog(new AboutViewModel())), "Document", RibbonItemSize.Default, CMS.ResX.CMS.About)),
            };

            if (UserSession.Instance.IsAdmin)
            {
                groups.Add(new GroupDefinition(CMS.ResX.CMS.Administration, null,
                    new ButtonDefinition(CMS.ResX.CMS.Options, new ActionCommand(() => ShowDialog(new OptionsViewModel())), "Options", RibbonItemSize.Default, CMS.ResX.CMS.Options),
                    new ButtonDefinition(CMS.ResX.CMS.RecycleBin, new ActionCommand(() => ShowDialog(new RecycleBinViewModel())), "Delete", RibbonItemSize.Default, CMS.ResX.CMS.RecycleBin)));
            }

            return groups;
        }

        private static void ShowDialog(ViewModel viewModel)
        {
            using (viewModel)
            {
                ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
            }
        }

        /// <summary>
        /// The set-up of the current project: its options and assignments.
        /// </summary>
        private void ShowProjectSetup()
        {
            using (var projects = new GeneralController(LoginName))
            {
                ShowDialog(new ProjectSetupViewModel(projects.GetProject(CurrentProject.ID)));
            }
        }

        private static void ChangePassword()
        {
            using (var viewModel = new ChangePasswordViewModel())
            {
                if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true)
                {
                    viewModel.Save();
                }
            }
        }

        /// <summary>
        /// Keeps the settings the user confirms; a new theme is handed to the main window.
        /// </summary>
        private void ShowApplicationSettings()
        {
            using (var viewModel = new ApplicationSettingsViewModel(UserSession.Instance))
            {
                if (ViewFactory.Instance.CreateView(viewModel, true).ShowDialog() == true)
                {
                    viewModel.SaveSettings();
                    UserSettingsHelper.Save();
                    if (viewModel.ThemeChanged)
                    {
                        ThemeChanged?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        #endregion Tools

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var tab in Tabs.ToList())
                {
                    Tabs.Remove(tab);
                }
                Logout();
                FrontPageViewModel?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
