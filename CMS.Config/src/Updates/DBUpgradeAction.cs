using System;
using CMS.Controllers.Configuration;
using CMS.DB;

namespace CMS.Config.Updates
{
    /// <summary>
    /// An action whose body writes statements with the step's helper; they run as one batch after
    /// it.
    /// </summary>
    internal class DBUpgradeAction : DBAction
    {
        private readonly Action body;

        public DBUpgradeAction(Action body)
        {
            this.body = body;
        }

        internal override bool Run(ISQLHelper helper, ConnectionManager manager)
        {
            body();
            return manager.ProcessSQL(helper.SQL);
        }
    }
}
