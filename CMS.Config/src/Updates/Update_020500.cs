/*
 * Brings the schema to 2.5.0 by creating dailyreport_meetings, keyed by an int id. The table has
 * string columns for meeting type, header, location, time and comments, an int meeting_id, and a
 * dailyreport_id tied to dailyreports.
 */
using System;
using System.Collections.Generic;
using CMS.DB;

namespace CMS.Config.Updates {
	class Update_020500 : UpgradeBase {
		public override Version Version {
			get {
				return new Version(2, 5, 0);
			}
		}

		protected override List<DBAction> Actions {
			get {
				return new List<DBAction>() {
					new DBUpgradeAction(() => {
						helper.AddTable("dailyreport_meetings", new PrimaryKeyDefinition("id", typeof(int)));
						helper.AddColumn("dailyreport_meetings", "dailyreport_id", typeof(int), null, false);
						helper.AddColumn("dailyreport_meetings", "meeting_type", typeof(string), 45);
						helper.AddColumn("dailyreport_meetings", "header", typeof(string), 45);
						helper.AddColumn("dailyreport_meetings", "location", typeof(string), 45);
						helper.AddColumn("dailyreport_meetings", "time", typeof(string), 45);
						helper.AddColumn("dailyreport_meetings", "comments", typeof(string), 256);
						helper.AddColumn("dailyreport_meetings", "meeting_id", typeof(int));
						// The key is added after the dailyreport_id column is created, because it
						// names that column.
						helper.AddForeignKey("dailyreport_meetings", "FK_meeting_dailyreport", "dailyreport_id", "dailyreports", "id", ForeignKeyUpdateType.NoAction, ForeignKeyUpdateType.NoAction);
					})
				};
			}
		}
	}
}
