/*
 * Changes concrete_register_items.test_age from the Int32 created in Update_020399 to a
 * 45-character string, and drops quantity from concrete_placements, in one batch.
 */
using System;

using CMS.DB;

namespace CMS.Config.Updates
{
    internal class Update_020400 : LegacyUpdateBase
    {
        public override Version Version =>
            new Version(2, 4, 0);

        protected override Boolean OnUpdate()
        {
            helper.ClearSQL();
            helper.ChangeColumn("concrete_register_items", "test_age", "test_age", typeof(String), 45);
            helper.DeleteColumn("concrete_placements", "quantity");

            if (!manager.ProcessSQL(helper.SQL))
                return false;

            return true;
        }
    }
}
