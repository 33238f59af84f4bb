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
        /// Opens the user's session in the database: the user is online, the session named after
        /// this computer, until <see cref="CloseSession"/> ends it (saved at once, with what else the
        /// controller holds, e.g. the login of <see cref="AddLogin"/>).
        /// </summary>
        public void OpenSession(string userName)
        {
            User user = GetUser(userName);
            user.Online = true;
            user.Session = Environment.MachineName;
            SaveChanges();
        }

        /// <summary>
        /// True when the user may open the module: an administrator, or one of the user's general
        /// roles or roles of the project holds a right of the module; a module with no rights of
        /// its own is open to every user.
        /// </summary>
        public bool CanOpenModule(string userName, ModuleType module, int? projectID)
        {
            string name = module.ToString();
            User user = GetUser(userName);
            var roles = user.GeneralRoles.Concat(user.VisibleProjects.Where(x => x.ProjectID == projectID).SelectMany(x => x.Roles)).ToList();
            return roles.Any(x => x.IsAdmin)
                || Executor.GetFirstOrDefault(context.SpecialRights.Where(x => x.Module.Name == name)) == null
                || roles.Any(x => x.Rights.Any(y => y.Module != null && y.Module.Name == name));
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
