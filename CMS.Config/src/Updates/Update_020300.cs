/*
 * Version 2.3.0 step that redefines qc_lists.name as a string of length 256 and adds a string
 * column named number, of length 45, to qc_trades. Both changes run in one ProcessSQL batch, and
 * ImportReports is true.
 */
using System;

namespace CMS.Config.Updates
{
    internal class Update_020300 : LegacyUpdateBase
    {
        public override Version Version => new Version(2, 3, 0);
        public override bool ImportReports => true;
        protected override bool OnUpdate()
        {
            helper.ChangeColumn("qc_lists", "name", "name", typeof(string), 256, true);
            helper.AddColumn("qc_trades", "number", typeof(string), 45, true);
            if (!manager.ProcessSQL(helper.SQL))
            {
                return false;
            }
            return true;
        }
    }
}
