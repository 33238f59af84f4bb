/*
 * Remembers the user's name, full name, employee and project as the dialog found them, so that
 * RevertChanges can write them back on cancel. It also loads the employee and project choices on
 * first read and checks the user name before the caller accepts. Validate stops at the first
 * failing check and reports it to the user.
 */
using System.Collections.Generic;
using System.Linq;
using CMS.Controllers.Users;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Users
{
    /// <summary>
    /// Edits a user's name, full name, employee and project in the user administration's
    /// controller, which the administration saves.
    /// </summary>
    public class UserViewModel : ViewModel, IValidatingViewModel
    {
        private readonly UsersController manager;
        /// <summary>
        /// These four snapshots are taken once, in the constructor, and RevertChanges restores
        /// exactly these four values.
        /// </summary>
        private readonly string userName;
        private readonly string fullName;
        private readonly Employee employee;
        private readonly Project project;
        private List<Employee> employees;
        private List<Project> projects;

        public UserViewModel(UsersController manager, User user)
        {
            this.manager = manager;
            CurrentUser = user;
            userName = user.UserName;
            fullName = user.FullName;
            employee = user.Employee;
            project = user.Project;
        }

        public User CurrentUser { get; }

        public List<Employee> Employees
        {
            // Filled on the first read and sorted by name; later reads reuse this list, so
            // employees added afterwards are not offered.
            get { if (employees == null) { employees = manager.GetEmployees().OrderBy(x => x.Name).ToList(); } return employees; }
        }

        public List<Project> Projects
        {
            get { if (projects == null) { projects = manager.GetProjects(); } return projects; }
        }

        /// <summary>
        /// A user needs a user name that no other user has.
        /// </summary>
        public bool Validate()
        {
            // A name of only spaces fails here, before the uniqueness check runs.
            if (string.IsNullOrWhiteSpace(CurrentUser.UserName))
            {
                UserNotificationService.Instance.Notify(ResX.CMS.MessageUserNameRequiredError, MessageType.Error);
                return false;
            }
            // Every user except CurrentUser is compared by exact string equality, so "Anna" and
            // "anna" count as different names.
            if (manager.GetUsers().Any(x => x != CurrentUser && x.UserName == CurrentUser.UserName))
            {
                UserNotificationService.Instance.Notify(ResX.CMS.MessageUserNameNotUniqueError, MessageType.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the data back as the dialog found them.
        /// </summary>
        public void RevertChanges()
        {
            CurrentUser.UserName = userName;
            CurrentUser.FullName = fullName;
            CurrentUser.Employee = employee;
            CurrentUser.Project = project;
        }
    }
}
