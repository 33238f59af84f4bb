/*
 * Checks the user's intranet right and reads application settings, creating and saving a default
 * settings row on first use.
 */
using CMS.Model;
using System.Linq;

namespace CMS.Controllers.Intranet
{
    public class IntranetController : GeneralController
    {
        public IntranetController(Configuration.ConnectionManager connectionManager, string userName) : base(connectionManager, userName)
        {
        }

        public IntranetController(string userName) : base(userName)
        {
        }

        public bool CanShow()
        {
            return HasRight(Rights.Intranet);
        }

        public ApplicationSetting GetApplicationSettings()
        {
            // With no filter or ordering, whichever row the store returns first is used.
            var whereClause = context.ApplicationSettings.Select(i => i);
            var appSetting = Executor.GetFirstOrDefault(whereClause);
            // With no stored row, a default is added and saved so later calls read it instead of
            // creating another.
            if (appSetting == null)
            {
                appSetting = new ApplicationSetting { FrontPageURL = "http://www.frontpage.example/" };
                context.ApplicationSettings.Add(appSetting);
                SaveChanges();
            }
            return appSetting;
        }
    }
}
