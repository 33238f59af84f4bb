namespace CMS.Controllers
{
    /// <summary>
    /// The logged-in user of this program, filled at login by
    /// <see cref="Users.UserController.SetUserData"/>; null before.
    /// </summary>
    public class UserSession
    {
        internal UserSession(string userName, bool isAdmin, int? currentProjectID)
        {
            UserName = userName;
            IsAdmin = isAdmin;
            CurrentProjectID = currentProjectID;
        }

        public static UserSession Instance { get; internal set; }

        public string UserName { get; }

        /// <summary>
        /// True when one of the user's general roles is an administrator role.
        /// </summary>
        public bool IsAdmin { get; }

        /// <summary>
        /// The project the project-bound modules work on; the project bar changes it.
        /// </summary>
        public int? CurrentProjectID { get; set; }
    }
}
