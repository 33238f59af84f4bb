using System;
using System.Linq;
using System.Threading;
using CMS.Controllers.License;
using CMS.Model;
using CMS.Tools.Security;
using CMS.Tools.SystemTools;

namespace CMS.Controllers.Users
{
    /// <summary>
    /// Login and session of a user, before any user name is known (the user administration is
    /// <see cref="UsersController"/>).
    /// </summary>
    public class UserController : DBControllerBase<CMSContext>
    {
        public UserController()
        {
        }

        /// <summary>
        /// True when a user of this name exists and the password's hash is the stored one.
        /// </summary>
        public bool IsPasswordValid(string userName, string password)
        {
            User user = GetUser(userName);
            return user != null && PasswordHelper.GetPasswordHash(password) == user.PasswordHash;
        }

        /// <summary>
        /// Starts the session of a valid login: fills <see cref="UserSession.Instance"/> (the user's
        /// project becomes the current project) and sets the language, a culture's native name, for
        /// the thread. Nothing is written to the database.
        /// </summary>
        public void SetUserData(string userName, string password, string language)
        {
            if (!IsPasswordValid(userName, password))
            {
                return;
            }
            User user = GetUser(userName);
            UserSession.Instance = new UserSession(user.UserName, user.GeneralRoles.Any(x => x.IsAdmin), user.Project?.ID);
            var culture = Cultures.GetCultureInfoFromNativeName(language);
            if (culture != null)
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        /// <summary>
        /// Closes the user's session in the database: the user goes offline and the module
        /// licences the user holds are released (saved at once).
        /// </summary>
        public void CloseSession(string userName)
        {
            using (LicenseController licenseController = new LicenseController())
            {
                licenseController.DataError += (sender, args) => OnDataError(args.ErrorException);
                licenseController.ReleaseUserLicenses(userName);
            }
        }

        /// <summary>
        /// Records a login of the user at this time; SaveChanges stores it.
        /// </summary>
        public void AddLogin(string userName)
        {
            context.UserLogins.Add(new UserLogin { User = GetUser(userName), LoggedInOn = DateTime.Now });
        }

        private User GetUser(string userName)
        {
            return Executor.GetFirstOrDefault(context.Users.Where(x => x.UserName == userName));
        }
    }
}
