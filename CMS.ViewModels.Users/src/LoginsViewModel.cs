using System.Collections.Generic;
using CMS.Controllers.Users;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Users
{
    /// <summary>
    /// Lists the logins of a user, the last first; none when no user is given.
    /// </summary>
    public class LoginsViewModel : ViewModel
    {
        public LoginsViewModel(UsersController manager, User user)
        {
            CurrentUser = user;
            Logins = user == null ? new List<UserLogin>() : manager.GetLogins(user);
        }

        public User CurrentUser { get; }

        public List<UserLogin> Logins { get; }
    }
}
