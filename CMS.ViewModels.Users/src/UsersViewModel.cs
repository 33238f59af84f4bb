/*
 * Runs the users-administration module: it lists users, the projects each user can see, and the
 * user's general, general-project and per-project role checkboxes, and it writes changes back
 * through the module's UsersController. Users, projects and each role list are loaded lazily and
 * cached in fields. Changing the selected user or project drops the caches, after first saving the
 * pending role edits of the previous selection. Every role checkbox saves its whole list as soon
 * as any of its properties changes. Ribbon buttons run ActionCommands that open dialogs, update
 * the controller and call SaveChanges, and a text filter narrows the users view.
 */
using CMS.Controllers;
using CMS.Controllers.Reports;
using CMS.Controllers.Users;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using CMS.ViewModels.General;
using CMS.ViewModels.Reports;
using CMS.ViewModels.Ribbon;
using ES.Tools.Core.MVVM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace CMS.ViewModels.Users
{
    public class UsersViewModel : ModuleViewModelBase<UsersController>
    {
        /// <summary>
        /// Lazy caches; null means "not loaded yet", and the matching getter rebuilds the value
        /// from the controller on next read.
        /// </summary>
        private ObservableCollection<User> users;
        private ObservableCollection<VisibleProject> projects;
        private List<RoleModel> projectRoles;
        private List<RoleModel> generalRoles;
        private List<RoleModel> generalProjectRoles;
        private User currentUser;
        private VisibleProject currentProject;
        private string textFilter;
        /// <summary>
        /// Re-entrancy guard for DoFilter, set only while the view's filter is being replaced.
        /// </summary>
        private bool suspendFilter;
        /// <summary>
        /// Read once in the constructor, so a change in print permission during the session is not
        /// picked up.
        /// </summary>
        private readonly bool canPrint;

        /// <summary>
        /// The controller is created for the logged-in session user. Each command pairs an execute
        /// method with a property read as its can-execute predicate, and the command parameter is
        /// ignored.
        /// </summary>
        public UsersViewModel() : base(new UsersController(UserSession.Instance.UserName))
        {
            // These two get-only flags are set only here, so they stay true, and the other
            // predicates reduce to their selection checks.
            AddUserCommandCanExecute = true;
            EditRolesCommandCanExecute = true;
            canPrint = manager.CanPrint();
            // Users Commands
            AddUserCommand = new ActionCommand(param => AddUserCommandExecute(), param => AddUserCommandCanExecute);
            DeleteUserCommand = new ActionCommand(param => DeleteUserCommandExecute(), param => DeleteUserCommandCanExecute);
            ResetPasswordCommand = new ActionCommand(param => ResetPasswordCommandExecute(), param => ResetPasswordCommandCanExecute);
            CloseUserSessionCommand = new ActionCommand(param => CloseUserSessionCommandExecute(), param => CloseUserSessionCommandCanExecute);
            EditUserCommand = new ActionCommand(param => EditUserCommandExecute(), param => EditUserCommandCanExecute);
            // Projects Commands
            AddProjectCommand = new ActionCommand(param => AddProjectCommandExecute(), param => AddProjectCommandCanExecute);
            DeleteProjectCommand = new ActionCommand(param => DeleteProjectCommandExecute(), param => DeleteProjectCommandCanExecute);
            // Roles Commands
            EditRolesCommand = new ActionCommand(param => EditRolesCommandExecute(), param => EditRolesCommandCanExecute);
            // Users Commands
            ShowLoginsCommand = new ActionCommand(param => ShowLoginsCommandExecute(), param => ShowLoginsCommandCanExecute);
            // Print commands
            PrintCommand = new ActionCommand(param => PrintCommandExecute(), param => PrintCommandCanExecute);
        }

        public ObservableCollection<User> Users
        {
            get
            {
                // Loaded from the controller once. Later additions and deletions go through Add
                // and Remove on this collection rather than a reload.
                if (users == null)
                {
                    users = new ObservableCollection<User>(manager.GetUsers());
                }
                return users;
            }
        }

        public User CurrentUser
        {
            get { return currentUser; }
            set
            {
                // The order matters: the Save calls run before the field changes, so they still
                // read the outgoing user and write its pending role edits. Only then are the
                // per-user caches cleared.
                if (currentUser != value)
                {
                    // On the first selection there is no previous user and nothing to save.
                    if (CurrentUser != null)
                    {
                        SaveGeneralRoles();
                        SaveGeneralProjectRoles();
                        SaveProjectRoles();
                    }
                    currentUser = value;
                    OnPropertyChanged(() => CurrentUser);
                    projects = null;
                    generalRoles = null;
                    generalProjectRoles = null;
                    projectRoles = null;
                    OnPropertyChanged(() => GeneralRoles);
                    OnPropertyChanged(() => GeneralProjectRoles);
                    OnPropertyChanged(() => Projects);
                    // The projects field was cleared above and is only non-null here if something
                    // read Projects in between, such as a binding reacting to the notification.
                    // Otherwise the current project becomes null.
                    CurrentProject = projects != null && projects.Count > 0 ? projects.First() : null;
                }
            }
        }

        public ObservableCollection<VisibleProject> Projects
        {
            get
            {
                // Without a selected user there is no list. Callers such as
                // AddProjectCommandExecute depend on CurrentUser being set.
                if (CurrentUser == null)
                {
                    return null;
                }
                if (projects == null)
                {
                    projects = new ObservableCollection<VisibleProject>(manager.GetVisibleProjects(CurrentUser));
                    // The sort is added to the collection's view by the Project property, so the
                    // collection itself keeps the order the controller returned.
                    projects.GetView().SortDescriptions.Add(new SortDescription("Project", ListSortDirection.Ascending));
                }

                return projects;
            }
        }

        public VisibleProject CurrentProject
        {
            get { return currentProject; }
            set
            {
                // Assignments are ignored while no user is selected, so currentProject keeps its
                // old value in that case.
                if (CurrentUser == null)
                {
                    return;
                }
                if (currentProject != value)
                {
                    // Saves the outgoing project's role edits before the cache is dropped and the
                    // new project is stored.
                    SaveProjectRoles();
                    projectRoles = null;
                    currentProject = value;
                    OnPropertyChanged(() => CurrentProject);
                    OnPropertyChanged(() => ProjectRoles);
                }
            }
        }

        public List<RoleModel> GeneralRoles
        {
            get
            {
                if (generalRoles == null)
                {
                    // The null check sits inside the cache test, so a list already built survives
                    // reads while CurrentUser is briefly null.
                    if (CurrentUser == null)
                    {
                        return null;
                    }
                    generalRoles = new List<RoleModel>();
                    // The user's assigned roles. The loop below walks every general role and ticks
                    // those in this list, so the list offers one checkbox per existing role.
                    List<Role> roles = manager.GetGeneralRoles(CurrentUser.ID);
                    foreach (Role role in manager.GetGeneralRoles())
                    {
                        bool check = roles.Contains(role);
                        RoleModel roleModel = new RoleModel { Role = role, IsChecked = check };
                        // Any property change on any checkbox saves the whole list at once. No
                        // separate save step is needed, and SaveGeneralRoles only writes the
                        // differences.
                        roleModel.PropertyChanged += (x, y) =>
                        {
                            SaveGeneralRoles();
                        };
                        generalRoles.Add(roleModel);
                    }
                }
                return generalRoles;
            }
        }

        public List<RoleModel> GeneralProjectRoles
        {
            get
            {
                if (generalProjectRoles == null)
                {
                    if (CurrentUser == null)
                    {
                        return null;
                    }
                    generalProjectRoles = new List<RoleModel>();
                    // Same pattern as GeneralRoles, but built from project roles held by the user
                    // without a specific project.
                    List<Role> roles = manager.GetProjectRoles(CurrentUser.ID);
                    foreach (Role role in manager.GetProjectRoles())
                    {
                        bool check = roles.Contains(role);
                        RoleModel roleModel = new RoleModel { Role = role, IsChecked = check };
                        roleModel.PropertyChanged += (x, y) =>
                        {
                            SaveGeneralProjectRoles();
                        };
                        generalProjectRoles.Add(roleModel);
                    }
                }
                return generalProjectRoles;
            }
        }

        /// <summary>
        /// Compares the checkbox state with the roles stored now and applies only the differences.
        /// For example, stored {A, B} and checked {B, C} adds C, removes A and leaves B untouched.
        /// Then it commits once.
        /// </summary>
        public void SaveGeneralRoles()
        {
            // Nothing is written if the list was never built, so unviewed lists cannot overwrite
            // stored roles.
            if (generalRoles == null)
            {
                return;
            }
            if (CurrentUser == null)
            {
                return;
            }
            User user = CurrentUser;
            List<Role> oldRoles = manager.GetGeneralRoles(user.ID);
            foreach (RoleModel roleModel in GeneralRoles)
            {
                if (roleModel.IsChecked && !oldRoles.Contains(roleModel.Role))
                {
                    manager.AddGeneralRoleToUser(user, roleModel.Role);
                }
                if (!roleModel.IsChecked && oldRoles.Contains(roleModel.Role))
                {
                    manager.RemoveGeneralRoleFromUser(user, roleModel.Role);
                }
            }
            manager.SaveChanges();
        }

        /// <summary>
        /// Diffs the general-project checkboxes against GetProjectRoles for the user and applies
        /// the additions and removals through the controller's general-role add and remove calls,
        /// then commits.
        /// </summary>
        public void SaveGeneralProjectRoles()
        {
            if (generalProjectRoles == null)
            {
                return;
            }
            if (CurrentUser == null)
            {
                return;
            }
            User user = CurrentUser;
            List<Role> oldRoles = manager.GetProjectRoles(user.ID);
            foreach (RoleModel roleModel in GeneralProjectRoles)
            {
                if (roleModel.IsChecked && !oldRoles.Contains(roleModel.Role))
                {
                    manager.AddGeneralRoleToUser(user, roleModel.Role);
                   
                }
                if (!roleModel.IsChecked && oldRoles.Contains(roleModel.Role))
                {
                    manager.RemoveGeneralRoleFromUser(user, roleModel.Role);
                }
            }
            manager.SaveChanges();
        }

        public List<RoleModel> ProjectRoles
        {
            get
            {
                if (projectRoles == null)
                {
                    if (CurrentUser == null)
                    {
                        return null;
                    }
                    if (CurrentProject == null)
                    {
                        return null;
                    }
                    projectRoles = new List<RoleModel>();
                    // The ticked state comes from the roles the user holds on this specific
                    // project, while the candidates are all project roles.
                    List<Role> roles = manager.GetProjectRoles(CurrentUser.ID, CurrentProject.Project.ID);
                    foreach (Role role in manager.GetProjectRoles())
                    {
                        bool check = roles.Contains(role);
                        RoleModel roleModel = new RoleModel { Role = role, IsChecked = check };
                        roleModel.PropertyChanged += (x, y) =>
                        {
                            SaveProjectRoles();
                        };
                        projectRoles.Add(roleModel);
                    }
                }
                return projectRoles;
            }
        }

        /// <summary>
        /// Needs a user, a project with its Project set, and a built list. Changes go through the
        /// VisibleProject, which links this user to this project, then one SaveChanges commits
        /// them.
        /// </summary>
        public void SaveProjectRoles()
        {
            if (CurrentUser == null)
            {
                return;
            }
            if (CurrentProject == null || CurrentProject.Project == null)
            {
                return;
            }
            if (projectRoles == null)
            {
                return;
            }
            User user = CurrentUser;
            VisibleProject project = CurrentProject;
            List<Role> oldRoles = manager.GetProjectRoles(user.ID, project.Project.ID);
            foreach (RoleModel roleModel in ProjectRoles)
            {
                if (roleModel.IsChecked && !oldRoles.Contains(roleModel.Role))
                {
                    manager.AddRoleToProject(project, roleModel.Role);
                }
                if (!roleModel.IsChecked && oldRoles.Contains(roleModel.Role))
                {
                    manager.RemoveRoleFromProject(project, roleModel.Role);
                }
            }
            manager.SaveChanges();
        }

        /// <summary>
        /// Flushes all three role lists before the base save, so pending checkbox state is written
        /// even if no change event fired.
        /// </summary>
        public override void SaveChanges()
        {
            SaveGeneralRoles();
            SaveGeneralProjectRoles();
            SaveProjectRoles();
            base.SaveChanges();
        }

        public override ModuleType Module => ModuleType.Users;

        public ICommand AddUserCommand { get;  }

        private void AddUserCommandExecute()
        {
            // The controller creates the user first, so the dialog edits a real entity. Cancelling
            // deletes it again. SaveChanges runs on every path, including when AddUser returned
            // null.
            User newUser = manager.AddUser();
            if (newUser != null)
            {
                UserViewModel model = new UserViewModel(manager, newUser);
                bool? result = ViewFactory.Instance.CreateView(model, true).ShowDialog();
                if (result == true)
                {
                    Users.Add(newUser);
                    // Selecting the new user runs the CurrentUser setter, which saves the previous
                    // user's roles and loads the new user's projects.
                    CurrentUser = newUser;
                }
                else
                {
                    manager.DeleteUser(newUser);
                }
            }
            manager.SaveChanges();
        }

        private bool AddUserCommandCanExecute { get; }

        public ICommand DeleteUserCommand { get; }

        private void DeleteUserCommandExecute()
        {
            // Refuses to delete the only remaining user. This reads the field, which the Users
            // getter fills.
            if (users.Count == 1)
            {
                UserNotificationService.Instance.Notify(ResX.CMS.MessageAtLeastOneUserRequired, MessageType.Warning);
                return;
            }

            // Blocks deleting the last administrator: the current user holds an admin general role
            // and no other user in the list does. Identity is checked by reference, so the current
            // user itself is excluded.
            if (CurrentUser.GeneralRoles.Any(x => x.IsAdmin) && !Users.Any(x => x.GeneralRoles.Any(y => y.IsAdmin) && !ReferenceEquals(x, CurrentUser)))
            {
                UserNotificationService.Instance.Notify(ResX.CMS.MessageAtLeastOneAdminRequired, MessageType.Warning);
                return;
            }
            bool? result = UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteUserQuestion, MessageType.YesNo);
            if (result == true)
            {
                User user = CurrentUser;
                manager.DeleteUser(user);
                // The user leaves the list only if the commit reports success. On failure the row
                // stays visible.
                if (manager.SaveChanges())
                {
                    Users.Remove(user);
                }
            }
        }

        private bool DeleteUserCommandCanExecute
        {
            get
            {
                return AddUserCommandCanExecute && CurrentUser != null;
            }
        }

        public ICommand ResetPasswordCommand { get; }

        private void ResetPasswordCommandExecute()
        {
            // Asks for confirmation with the user's full name. The reset is keyed by user name.
            bool? result = UserNotificationService.Instance.Notify(string.Format(ResX.CMS.MessageResetUserPasswordQuestion, CurrentUser.FullName),
                MessageType.YesNo);
            if (result == true)
            {
                manager.ResetPassword(CurrentUser.UserName);
                manager.SaveChanges();
                UserNotificationService.Instance.Notify(string.Format(ResX.CMS.MessageResetUserPasswordSuccess, CurrentUser.FullName), MessageType.Info);
            }
        }

        private bool ResetPasswordCommandCanExecute
        {
            get
            {
                return AddUserCommandCanExecute && CurrentUser != null;
            }
        }

        public ICommand CloseUserSessionCommand { get; }

        private void CloseUserSessionCommandExecute()
        {
            // Uses a separate, short-lived UserController, disposed at the end of the block. Its
            // local name hides the field, so this.manager refers to the module's controller.
            using (UserController manager = new UserController())
            {
                manager.CloseSession(CurrentUser.UserName);
                manager.SaveChanges();
                // Reloads the user in the module's controller so its copy reflects the session
                // closed through the other instance.
                this.manager.RefreshUser(CurrentUser);
                UserNotificationService.Instance.Notify(string.Format(ResX.CMS.MessageSessionClosedSuccess, CurrentUser.FullName), MessageType.Info);
            }
        }

        private bool CloseUserSessionCommandCanExecute
        {
            get
            {
                return AddUserCommandCanExecute && CurrentUser != null;
            }
        }

        public ICommand EditUserCommand { get; }

        private void EditUserCommandExecute()
        {
            UserViewModel model = new UserViewModel(manager, CurrentUser);
            // The dialog result is ignored. SaveChanges runs whether the dialog was confirmed or
            // cancelled.
            ViewFactory.Instance.CreateView(model, true).ShowDialog();
            manager.SaveChanges();
        }

        private bool EditUserCommandCanExecute
        {
            get
            {
                return AddUserCommandCanExecute && CurrentUser != null;
            }
        }

        public ICommand AddProjectCommand { get; }

        private void AddProjectCommandExecute()
        {
            // Starts from every project and removes those the user already sees, so the picker
            // offers only unassigned projects. For example, all {P1, P2, P3} with P2 visible
            // leaves {P1, P3}.
            List<Project> visibleProjects = manager.GetProjects();
            foreach (VisibleProject visibleProject in Projects)
            {
                if (visibleProjects.Any(x => x == visibleProject.Project))
                {
                    visibleProjects.Remove(visibleProject.Project);
                }
            }
            SelectProjectViewModel model = new SelectProjectViewModel(visibleProjects, false);
            bool? result = ViewFactory.Instance.CreateView(model, true).ShowDialog();
            if (result == true && model.SelectedProject != null)
            {
                // Creates the link, commits it, then adds it to the cached list and selects it.
                // The selection first saves the previous project's roles.
                VisibleProject newProject = manager.AddProjectToUser(CurrentUser, model.SelectedProject);
                manager.SaveChanges();
                Projects.Add(newProject);
                CurrentProject = newProject;
            }
        }

        private bool AddProjectCommandCanExecute
        {
            get
            {
                return AddUserCommandCanExecute && CurrentUser != null;
            }
        }

        public ICommand DeleteProjectCommand { get; }

        private void DeleteProjectCommandExecute()
        {
            // Keeps the selected item so the same instance is removed from the collection after
            // the commit.
            VisibleProject visibleProject = CurrentProject;
            manager.RemoveProjectFromUser(CurrentUser, CurrentProject.Project);
            manager.SaveChanges();
            Projects.Remove(visibleProject);
        }

        private bool DeleteProjectCommandCanExecute
        {
            get
            {
                return AddUserCommandCanExecute && CurrentUser != null && CurrentProject != null;
            }
        }

        public ICommand EditRolesCommand { get; }

        private void EditRolesCommandExecute()
        {
            // The roles dialog works on the shared controller, so its edits are committed by the
            // SaveChanges that follows.
            RolesViewModel model = new RolesViewModel(manager);
            ViewFactory.Instance.CreateView(model, true).ShowDialog();
            manager.SaveChanges();
            // Role definitions may have changed, so all three cached lists are dropped and
            // announced, and the getters rebuild them from the current roles. Checkbox edits were
            // already saved by their change handlers.
            projectRoles = null;
            generalRoles = null;
            generalProjectRoles = null;
            OnPropertyChanged(() => ProjectRoles);
            OnPropertyChanged(() => GeneralRoles);
            OnPropertyChanged(() => GeneralProjectRoles);
        }

        private bool EditRolesCommandCanExecute { get; }

        public ICommand ShowLoginsCommand { get; }

        private void ShowLoginsCommandExecute()
        {
            LoginsViewModel model = new LoginsViewModel(manager, CurrentUser);
            ViewFactory.Instance.CreateView(model, true).ShowDialog();
        }

        private bool ShowLoginsCommandCanExecute
        {
            // Enabled regardless of selection, so the logins dialog can receive a null user.
            get { return true; }
        }

        public string TextFilter
        {
            get { return textFilter; }
            set
            {
                if (textFilter != value)
                {
                    textFilter = value;
                    OnPropertyChanged(() => TextFilter);
                    // Only real changes trigger filtering. Reapplying the same text does nothing.
                    RequestFilter();
                }
            }
        }

        public override void SetFilters()
        {
        }

        public override void RemoveFilters()
        {
        }

        protected override void DoFilter()
        {
            // Filter the Users ObservableCollection
            base.DoFilter();
            // Prevents a nested DoFilter from running while the filter is being replaced, for
            // instance if the notification below leads back here.
            if (suspendFilter)
            {
                return;
            }
            suspendFilter = true;
            CollectionView view = Users.GetView();
            if (view != null)
            {
                // The filter is set on the view, so the Users collection itself stays complete.
                view.Filter = Filter;
                OnPropertyChanged(() => Users);
            }
            suspendFilter = false;
            // Clears the selection after filtering. Through the CurrentUser setter this also saves
            // the previous user's role edits and empties the project and role lists.
            CurrentUser = null;
            SetFilters();
        }

        private bool Filter(object obj)
        {
            if (obj is User user)
            {
                // A blank or whitespace-only filter accepts every user.
                if (string.IsNullOrWhiteSpace(TextFilter))
                {
                    return true;
                }
                // Case-insensitive substring match on full name or user name, using the current
                // culture's lowercasing. For example, "ADM" matches the user name "sysadmin", and
                // a missing name counts as no match. Items that are not users are rejected.
                return (user.FullName?.ToLower().Contains(TextFilter.ToLower()) ?? false) || (user.UserName?.ToLower().Contains(TextFilter.ToLower()) ?? false);
            }
            return false;
        }

        public ICommand PrintCommand { get; }

        private void PrintCommandExecute()
        {
            List<IUserControlFilter> filter = new List<IUserControlFilter>();
            // The report gets a copy of the whole Users collection, not the filtered view, and an
            // empty filter array.
            UsersReportController controller = new UsersReportController(new List<User>(Users), filter.ToArray());
            using (ReportsViewModel viewModel = new ReportsViewModel(Module, controller))
            {
                // Progress events from the report are relayed to the module's own progress
                // reporting. Convert.ToInt32 rounds fractional progress to the nearest integer.
                viewModel.StartProgress += (sender, args) =>
                {
                    OnProgressStart();
                };
                viewModel.EndProgress += (sender, args) =>
                {
                    OnProgressEnd();
                };
                viewModel.Progress += (sender, args) =>
                {
                    OnProgress(Convert.ToInt32(args.Progress));
                };
                // The report view model is disposed only after its modal dialog closes.
                ViewFactory.Instance.CreateView(viewModel, true).ShowDialog();
            }
        }

        private bool PrintCommandCanExecute
        {
            get
            {
                // Reading Users loads the list if needed. An empty list disables printing.
                return canPrint && Users.Count > 0;
            }
        }

        public override IList<GroupDefinition> GetRibbonMainTabItems()
        {
            // Builds three ribbon groups (users, roles and print), each button bound to one of the
            // commands above. Some buttons take a TooltipDefinition with a title and text, others
            // a plain tooltip string.
            List<GroupDefinition> items = new List<GroupDefinition>();
            // Users
            items.Add(new GroupDefinition(ResX.CMS.Users, "Users", new[]
            {
                new ButtonDefinition(ResX.CMS.Add, AddUserCommand, "Add", RibbonItemSize.Default, new TooltipDefinition(ResX.CMS.AddUser, ResX.CMS.AddUserTooltip)), 
                new ButtonDefinition(ResX.CMS.Remove, DeleteUserCommand, "Delete", RibbonItemSize.Default, new TooltipDefinition(ResX.CMS.RemoveUser, ResX.CMS.RemoveUserTooltip)), 
                new ButtonDefinition(ResX.CMS.Edit, EditUserCommand, "Edit", RibbonItemSize.Default, new TooltipDefinition(ResX.CMS.EditUser, ResX.CMS.EditUserTooltip)), 
                new ButtonDefinition(ResX.CMS.ResetPassword, ResetPasswordCommand, "Lock", RibbonItemSize.Default, ResX.CMS.ResetPasswordTooltip), 
                new ButtonDefinition(ResX.CMS.CloseUserSession, CloseUserSessionCommand, "CloseSession", RibbonItemSize.Default, ResX.CMS.CloseUserSessionTooltip), 
                new ButtonDefinition(ResX.CMS.ShowLogins, ShowLoginsCommand, "Users", RibbonItemSize.Default, ResX.CMS.ShowLoginsTooltip)
            }));
            // Roles
            items.Add(new GroupDefinition(ResX.CMS.Roles, "EditRoles", new[]
            {
                new ButtonDefinition(ResX.CMS.Edit, EditRolesCommand, "EditRoles", RibbonItemSize.Default, new TooltipDefinition(ResX.CMS.EditRoles, ResX.CMS.EditRolesTooltip))
            }));
            // Print
            items.Add(new GroupDefinition(ResX.CMS.Print, "Printer", new[]
            {
                new ButtonDefinition(ResX.CMS.Reports, PrintCommand, "Printer", RibbonItemSize.Default, ResX.CMS.ReportsTooltip)
            }));
            return items;
        }
    }
}
