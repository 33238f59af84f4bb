using System;
using CMS.Controllers.Configuration;
using CMS.DB;

namespace CMS.Config.Updates
{
    /// <summary>
    /// An action whose body runs its own commands and tells whether it succeeded.
    /// </summary>
    internal class DBDirectManipulationAction : DBAction
    {
        private readonly Func<bool> body;

        public DBDirectManipulationAction(Func<bool> body)
        {
            this.body = body;
        }

        internal override bool Run(ISQLHelper helper, ConnectionManager manager)
        {
            return body();
        }
    }
}
