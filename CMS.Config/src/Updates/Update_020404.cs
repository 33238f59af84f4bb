/*
 * Changes the crc column added by Update_020401 from Int32 to Double on the same thirteen tables,
 * in one batch sent to ProcessSQL.
 */
using System;

using CMS.DB;

namespace CMS.Config.Updates
{
    internal class Update_020404 : LegacyUpdateBase
    {
        public override Version Version => 
            new Version(2, 4, 4);

        protected override Boolean OnUpdate()
        {
            helper.ClearSQL();
            // This table list mirrors Update_020401 one for one. A table added to that list needs
            // a matching entry here, or its crc keeps the older type. The name is passed twice
            // because ChangeColumn takes an old and a new name, and here the name stays the same.
            helper.ChangeColumn("company_attachments", "crc", "crc", typeof(Double));
            helper.ChangeColumn("company_certificateattachments", "crc", "crc", typeof(Double));
            helper.ChangeColumn("dailyreport_attachments", "crc", "crc", typeof(Double));
            helper.ChangeColumn("deficiency_attachments", "crc", "crc", typeof(Double));
            helper.ChangeColumn("drawings_attachments", "crc", "crc", typeof(Double));
            helper.ChangeColumn("drawings_drawingfiles", "crc", "crc", typeof(Double));
            helper.ChangeColumn("email_attachments", "crc", "crc", typeof(Double));
            helper.ChangeColumn("employee_certificateattachments", "crc", "crc", typeof(Double));
            helper.ChangeColumn("meeting_attachments", "crc", "crc", typeof(Double));
            helper.ChangeColumn("opportunity_attachments", "crc", "crc", typeof(Double));
            helper.ChangeColumn("photos", "crc", "crc", typeof(Double));
            helper.ChangeColumn("project_attachments", "crc", "crc", typeof(Double));
            helper.ChangeColumn("project_modification_attachments", "crc", "crc", typeof(Double));

            if (!manager.ProcessSQL(helper.SQL))
                return false;

            return true;
        }
    }
}
