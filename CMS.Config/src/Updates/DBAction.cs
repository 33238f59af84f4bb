using CMS.Controllers.Configuration;
using CMS.DB;

namespace CMS.Config.Updates
{
    /// <summary>
    /// One action of an <see cref="UpgradeBase"/> step.
    /// </summary>
    internal abstract class DBAction
    {
        /// <returns>true, if successful, false otherwise.</returns>
        internal abstract bool Run(ISQLHelper helper, ConnectionManager manager);
    }
}
