/*
 * Converts two flag columns to Boolean, adds a temperature to delivery slips, and moves
 * order_quantity from delivery slips to placements, all in one batch.
 */
using System;

using CMS.DB;

namespace CMS.Config.Updates
{
    internal class Update_020403 : LegacyUpdateBase
    {
        public override Version Version => 
            new Version(2, 4, 3);

        protected override Boolean OnUpdate()
        {
            helper.ClearSQL();
            helper.ChangeColumn("qc_items", "check_ok", "check_ok", typeof(Boolean), default(Int32?), false, false);

            // A new column is added here and the old one is dropped. No values are copied between
            // them, so existing order quantities on delivery slips are not carried over.
            helper.AddColumn("concrete_placements", "order_quantity", typeof(Double));
            helper.DeleteColumn("concrete_delivery_slips", "order_quantity");

            helper.ChangeColumn("concrete_tests", "deviation_from_standards", "deviation_from_standards", typeof(Boolean), default(Int32?), false, false);

            helper.AddColumn("concrete_delivery_slips", "concrete_temperature", typeof(Double));

            if (!manager.ProcessSQL(helper.SQL))
                return false;

            return true;
        }
    }
}
