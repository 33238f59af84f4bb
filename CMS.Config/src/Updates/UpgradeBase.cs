using System.Collections.Generic;

namespace CMS.Config.Updates
{
    /// <summary>
    /// Base of the update steps from 2.4.14 on: a step lists its <see cref="Actions"/>, which run in
    /// order until one fails.
    /// </summary>
    internal abstract class UpgradeBase : LegacyUpdateBase
    {
        /// <summary>
        /// Gets the actions of the step; none by default.
        /// </summary>
        protected virtual List<DBAction> Actions => new List<DBAction>();

        protected sealed override bool OnUpdate()
        {
            foreach (var action in Actions)
            {
                // Each action starts with an empty buffer, so nothing runs twice.
                helper.ClearSQL();
                if (!action.Run(helper, manager))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
