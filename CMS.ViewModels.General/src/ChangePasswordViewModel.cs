/*
 * Backs the change-password dialog. Validate checks the entered password against several rules in
 * order and reports the first failure. Save then stores the password for the logged-in user.
 */
using CMS.Controllers;
using CMS.Controllers.Users;
using CMS.Infrastructure.UserNotifications;
using CMS.ResX;
using ES.Tools.Core.MVVM;
using System.Text.RegularExpressions;

namespace CMS.ViewModels.General
{
    public class ChangePasswordViewModel : ViewModel, IValidatingViewModel, IPasswordViewModel
    {
        public string CurrentPassword { get; set; }

        public string RepeatedPassword { get; set; }

        /// <summary>
        /// The checks run in order, and the first failing one shows its message and returns false,
        /// so at most one error appears per call.
        /// </summary>
        public bool Validate()
        {
            if (string.IsNullOrWhiteSpace(this.CurrentPassword))
            {
                UserNotificationService.Instance.Notify(ResX.CMS.PasswordIsRequired, MessageType.Error);
                return false;
            }

            if (this.CurrentPassword.Length < 5)
            {
                UserNotificationService.Instance.Notify(string.Format(ResX.CMS.PasswordLengthMinimum, 5), MessageType.Error);
                return false;
            }

            // The regex requires at least one digit, one lowercase letter and one uppercase
            // letter, and no whitespace. For example, "abc12" fails because it has no uppercase
            // letter, while "Abc12" passes.
            Regex reg = new Regex(@"^(?=.*\d)(?=.*[a-z])(?=.*[A-Z])(?!.*\s).*$");
            if (!reg.IsMatch(this.CurrentPassword))
            {
                UserNotificationService.Instance.Notify(ResX.CMS.PasswordTooSimple, MessageType.Error);
                return false;
            }

            // The repeated entry is compared only after the password itself has passed every rule.
            if (this.CurrentPassword != this.RepeatedPassword)
            {
                UserNotificationService.Instance.Notify(ResX.CMS.MessagePasswordsNotEqualError, MessageType.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves the validated password as the one of the logged-in user.
        /// </summary>
        public void Save()
        {
            // The controller is scoped to the current session's user name, and the change is saved
            // before the controller is disposed.
            using (UsersController manager = new UsersController(UserSession.Instance.UserName))
            {
                manager.ChangePassword(this.CurrentPassword);
                manager.SaveChanges();
            }
        }
    }
}
