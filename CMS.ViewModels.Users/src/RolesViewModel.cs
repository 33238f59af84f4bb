/*
 * Shows the roles in one observable list, general roles first and then project-based ones, and
 * runs add, edit and delete against the controller passed in. The add and edit dialogs are each
 * backed by a RoleViewModel on that same controller. Added roles join the list and become current;
 * deleted ones leave it.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CMS.Controllers.Users;
using CMS.Infrastructure.UserNotifications;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Users
{
    /// <summary>
    /// Lists the general and the project-based roles and adds, edits and deletes them in the user
    /// administration's controller, which the administration saves.
    /// </summary>
    public class RolesViewModel : ViewModel
    {
        private readonly UsersController manager;
        private Role currentRole;

        public RolesViewModel(UsersController manager)
        {
            this.manager = manager;
            Roles = new ObservableCollection<Role>(manager.GetGeneralRoles().Concat(manager.GetProjectRoles()));
            // Adding is always possible; editing needs a selected role.
            AddRoleCommand = new ActionCommand(param => AddRoleCommandExecute(), param => true);
            EditRoleCommand = new ActionCommand(param => EditRoleCommandExecute(), param => CurrentRole != null);
            DeleteRoleCommand = new ActionCommand(param => DeleteRoleCommandExecute(), param => DeleteRoleCommandCanExecute);
        }

        public ObservableCollection<Role> Roles { get; }

        public Role CurrentRole
        {
            get { return currentRole; }
            set
            {
                if (currentRole != value)
                {
                    currentRole = value;
                    OnPropertyChanged(() => CurrentRole);
                }
            }
        }

        public ICommand AddRoleCommand { get; }

        /// <summary>
        /// The new role is kept only when its dialog is confirmed.
        /// </summary>
        private void AddRoleCommandExecute()
        {
            // The role is created in the controller before the dialog opens, so the dialog edits a
            // real role; on cancel it is deleted again.
            var role = manager.AddRole();
            var vm = new RoleViewModel(manager, role);
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                // The dialog's changes are saved before the role is shown in the list and
                // selected.
                vm.SaveChanges();
                Roles.Add(role);
                CurrentRole = role;
            }
            else
            {
                manager.DeleteRole(role);
            }
        }

        public ICommand EditRoleCommand { get; }
        private void EditRoleCommandExecute()
        {
            var vm = new RoleViewModel(manager, CurrentRole);
            if (ViewFactory.Instance.CreateView(vm, true).ShowDialog() == true)
            {
                vm.SaveChanges();
            }
            else
            {
                // On cancel the dialog's edits to the role are reverted, so the role in the list
                // keeps its former values.
                vm.RevertChanges();
            }
        }

        public ICommand DeleteRoleCommand { get; }
        private void DeleteRoleCommandExecute()
        {
            // Only a true answer to the yes/no question deletes; the role leaves the controller
            // first and then the list.
            if (UserNotificationService.Instance.Notify(ResX.CMS.MessageDeleteRoleQuestion, MessageType.YesNo) == true)
            {
                var role = CurrentRole;
                manager.DeleteRole(role);
                Roles.Remove(role);
            }
        }

        /// <summary>
        /// An administrator role stays, so that someone can administrate.
        /// </summary>
        private bool DeleteRoleCommandCanExecute => CurrentRole != null && !CurrentRole.IsAdmin;
    }
}
