/*
 * Adds an Int32 crc column to thirteen attachment and file tables in one batch, and sets
 * ImportReports to true.
 */
using System;

using CMS.DB;

namespace CMS.Config.Updates
{
    internal class Update_020401 : LegacyUpdateBase
    {
        public override Version Version =>
            new Version(2, 4, 1);

        /// <summary>
        /// Update_020402 sets this same flag while changing no schema.
        /// </summary>
        public override Boolean ImportReports =>
            true;

        protected override Boolean OnUpdate()
        {
            helper.ClearSQL();
            // This table list must match the one in Update_020404, which changes each of these crc
            // columns to Double. A table missing there keeps an Int32 crc.
            helper.AddColumn("company_attachments", "crc", typeof(Int32));
            helper.AddColumn("company_certificateattachments", "crc", typeof(Int32));
            helper.AddColumn("dailyreport_attachments", "crc", typeof(Int32));
            helper.AddColumn("deficiency_attachments", "crc", typeof(Int32));
            helper.AddColumn("drawings_attachments", "crc", typeof(Int32));
            helper.AddColumn("drawings_drawingfiles", "crc", typeof(Int32));
            helper.AddColumn("email_attachments", "crc", typeof(Int32));
            helper.AddColumn("employee_certificateattachments", "crc", typeof(Int32));
            helper.AddColumn("meeting_attachments", "crc", typeof(Int32));
            helper.AddColumn("opportunity_attachments", "crc", typeof(Int32));
            helper.AddColumn("photos", "crc", typeof(Int32));
            helper.AddColumn("project_attachments", "crc", typeof(Int32));
            helper.AddColumn("project_modification_attachments", "crc", typeof(Int32));

            // All thirteen statements go to ProcessSQL together, and a false result ends the
            // update with false.
            if (!manager.ProcessSQL(helper.SQL))
                return false;

            return true;
        }
    }
}
