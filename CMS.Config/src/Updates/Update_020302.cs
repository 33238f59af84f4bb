/*
 * Version 2.3.2 step that adds a boolean is_pivot column to qc_lists in a single batch and
 * requests report import. It returns false if that SQL fails.
 */
using System;

namespace CMS.Config.Updates
{
    internal class Update_020302 : LegacyUpdateBase
    {
        public override Version Version => new Version(2, 3, 2);
        public override bool ImportReports => true;
        protected override bool OnUpdate()
        {
            helper.AddColumn("qc_lists", "is_pivot", typeof(bool), null, false);
            if (!manager.ProcessSQL(helper.SQL))
            {
                return false;
            }
            return true;
        }
    }
}
