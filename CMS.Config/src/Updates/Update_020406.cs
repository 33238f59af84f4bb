/*
 * Retypes meeting_items.date to DateTime and adds initiated_by to meeting_item_history. A second
 * batch then links meeting_items to project_wbsitems through a new wbs_id column.
 */
using System;

using CMS.DB;

namespace CMS.Config.Updates
{
    internal class Update_020406 : LegacyUpdateBase
    {
        public override Version Version =>
            new Version(2, 4, 6);

        protected override Boolean OnUpdate()
        {
            helper.ClearSQL();
            helper.ChangeColumn("meeting_items", "date", "date", typeof(DateTime));
            helper.AddColumn("meeting_item_history", "initiated_by", typeof(String), 200);
            if (!manager.ProcessSQL(helper.SQL))
                return false;

            helper.ClearSQL();
            // The column is queued before its foreign key in the same batch. The key's second rule
            // is SetNull rather than Restrict.
            helper.AddColumn("meeting_items", "wbs_id", typeof(Int32));
            helper.AddForeignKey("meeting_items", "FK_meetingitems_wbs", "wbs_id", "project_wbsitems", "id", ForeignKeyUpdateType.Restrict, ForeignKeyUpdateType.SetNull);
            if (!manager.ProcessSQL(helper.SQL))
                return false;
            return true;
        }
    }
}
