using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using CMS.Model;
using CMS.Tools.Security;

namespace CMS.Controllers.Users
{
    /// <summary>
    /// The user administration: users, their general and project roles, the projects they see,
    /// passwords; and the application settings.
    /// </summary>
    public class UsersController : GeneralController
    {
        public UsersController(Configuration.ConnectionManager connectionManager, string userName) : base(connectionManager, userName)
        {
        }

        public UsersController(string userName) : base(userName)
        {
        }

        public bool CanPrint()
        {
            return HasRight(Rights.PrintUsers);
        }

        public ApplicationSetting GetSettings()
        {
            return Executor.GetFirstOrDefault(context.ApplicationSettings);
        }

        #region User methods
        public List<User> GetUsers()
        {
            var query = context.Users.Include(x => x.GeneralRoles).Include(x => x.Employee).OrderBy(x => x.UserName);
            return Executor.GetList(query);
        }

        public User GetUser(string userName)
        {
            var query = context.Users.Include(x => x.Employee.Company).Where(x => x.UserName == userName);
            return Executor.GetFirstOrDefault(query);
        }

        public User AddUser()
        {
            User item = new User();
            context.Users.Add(item);
            return item;
        }

        public void DeleteUser(User item)
        {
            item.VisibleProjects.ToList().ForEach(DeleteVisibleProject);
            item.GeneralRoles.Clear();
            DeleteItem(item, context.Users);
        }

        public void RefreshUser(User item)
        {
            RefreshItem(item, context.Users);
        }

        /// <summary>
        /// The user's logins, the last first.
        /// </summary>
        public List<UserLogin> GetLogins(User user)
        {
            var userID = user.ID;
            return Executor.GetList(context.UserLogins.Where(x => x.User.ID == userID).OrderByDescending(x => x.LoggedInOn));
        }

        /// <summary>
        /// The password becomes the initial one, the user name.
        /// </summary>
        public void ResetPassword(string userName)
        {
            User user = GetUser(userName);
            if (user != null)
            {
                user.PasswordHash = PasswordHelper.GetPasswordHash(userName);
            }
        }

        /// <summary>
        /// Sets the password of the logged-in user of this controller.
        /// </summary>
        public void ChangePassword(string password)
        {
            User.PasswordHash = PasswordHelper.GetPasswordHash(password);
        }
        #endregion

        #region Role methods
        /// <summary>
        /// The general roles that are not project based.
        /// </summary>
        public List<Role> GetGeneralRoles()
        {
            return Executor.GetList(context.Roles.Where(x => x.IsProjectBased == false).OrderBy(x => x.Name));
        }

        public List<Role> GetGeneralRoles(int userID)
        {
            return Executor.GetList(context.Users.Where(x => x.ID == userID).SelectMany(x => x.GeneralRoles).Where(x => x.IsProjectBased == false).OrderBy(x => x.Name));
        }

        public List<Role> GetProjectRoles()
        {
            return Executor.GetList(context.Roles.Where(x => x.IsProjectBased).OrderBy(x => x.Name));
        }

        /// <summary>
        /// The project-based roles the user holds as general roles, for every project.
        /// </summary>
        public List<Role> GetProjectRoles(int userID)
        {
            return Executor.GetList(context.Users.Where(x => x.ID == userID).SelectMany(x => x.GeneralRoles).Where(x => x.IsProjectBased).OrderBy(x => x.Name));
        }

        /// <summary>
        /// The roles the user holds in one of the projects the user sees.
        /// </summary>
        public List<Role> GetProjectRoles(int userID, int projectID)
        {
            return Executor.GetList(context.VisibleProjects.Where(x => x.User.ID == userID && x.ProjectID == projectID).SelectMany(x => x.Roles).OrderBy(x => x.Name));
        }

        public Role AddRole()
        {
            Role item = new Role();
            context.Roles.Add(item);
            return item;
        }

        /// <summary>
        /// Takes the role from the users and the projects that hold it, then deletes it.
        /// </summary>
        public void DeleteRole(Role item)
        {
            var roleID = item.ID;
            Executor.GetList(context.Users.Where(x => x.GeneralRoles.Any(y => y.ID == roleID))).ForEach(x => x.GeneralRoles.Remove(item));
            Executor.GetList(context.VisibleProjects.Where(x => x.Roles.Any(y => y.ID == roleID))).ForEach(x => x.Roles.Remove(item));
            item.Rights.Clear();
            DeleteItem(item, context.Roles);
        }

        /// <summary>
        /// Every right, with its module.
        /// </summary>
        public List<SpecialRight> GetRights()
        {
            return Executor.GetList(context.SpecialRights.Include(x => x.Module).OrderBy(x => x.Name));
        }

        public void AddGeneralRoleToUser(User user, Role role)
        {
            user.GeneralRoles.Add(role);
        }

        public void RemoveGeneralRoleFromUser(User user, Role role)
        {
            user.GeneralRoles.Remove(role);
        }

        public void AddRoleToProject(VisibleProject project, Role role)
        {
            project.Roles.Add(role);
        }

        public void RemoveRoleFromProject(VisibleProject project, Role role)
        {
            project.Roles.Remove(role);
        }
        #endregion

        #region Visible project methods
        /// <summary>
        /// The projects the user sees besides those of the user's rights, with the user's roles
        /// in each.
        /// </summary>
        public List<VisibleProject> GetVisibleProjects(User user)
        {
            var query = context.VisibleProjects.Include(x => x.Project).Include(x => x.Roles).Where(x => x.User.ID == user.ID && x.Project.Deleted == false);
            return Executor.GetList(query);
        }

        public VisibleProject AddProjectToUser(User user, Project project)
        {
            VisibleProject item = new VisibleProject { User = user, Project = project, ProjectID = project.ID };
            context.VisibleProjects.Add(item);
            return item;
        }

        public void RemoveProjectFromUser(User user, Project project)
        {
            user.VisibleProjects.Where(x => x.ProjectID == project.ID).ToList().ForEach(DeleteVisibleProject);
        }

        private void DeleteVisibleProject(VisibleProject item)
        {
            item.Roles.Clear();
            DeleteItem(item, context.VisibleProjects);
        }
        #endregion
    }
}
