using CMS.Controllers.Users;

namespace CMS.Config.Controllers
{
    /// <summary>
    /// Work on the users of the current connection's database for the programs, e.g. when one
    /// ends without logging out.
    /// </summary>
    public static class ConfigController
    {
        /// <summary>
        /// Closes the user's session: the user goes offline and the licences the user holds are
        /// released.
        /// </summary>
        public static void CloseUserSession(string userName)
        {
            using (var controller = new UserController())
            {
                controller.CloseSession(userName);
                controller.SaveChanges();
            }
        }
    }
}
