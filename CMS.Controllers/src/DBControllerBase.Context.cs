using CMS.Controllers.Configuration;

namespace CMS.Controllers
{
    public partial class DBControllerBase<T>
    {
        /// <summary>
        /// Created on first use from the connection manager handed to the constructor, else from
        /// the program's current connection; disposed with the controller.
        /// </summary>
        protected T context
        {
            get
            {
                if (dbContext == null)
                {
                    if (connectionManager == null)
                    {
                        connectionManager = new ConnectionManager(Configuration.Definitions.Config.GetCurrentConnection());
                    }
                    dbContext = connectionManager.GetCMSContext() as T;
                }
                return dbContext;
            }
        }
    }
}
