/*
 * Brings the schema to 2.4.14 in two ordered actions: a bool column deficiency_closed is added to
 * deficiency_statuses, then set true on matching rows.
 */
using System;
using System.Collections.Generic;
using CMS.DB;

namespace CMS.Config.Updates {

	class Update_020414 : UpgradeBase {
		public override Version Version {
			get {
				return new Version(2, 4, 14);
			}
		}

		protected override List<DBAction> Actions {
			get {
				return new List<DBAction> {
					new DBUpgradeAction(() => {
						helper.AddColumn("deficiency_statuses", "deficiency_closed", typeof(bool), null, false, false);
					}),

					new DBUpgradeAction(() => {
						// The filter joins the German and English name checks with Or, so a row
						// matching either name is updated.
						helper.Update("deficiency_statuses", new[] {"deficiency_closed"}, new object[] { true }, new DBMultiFilter(FilterCombinationType.Or, new DBColumnFilter("name_de", "Abgeschlossen"), new DBColumnFilter("name_en", "Finished")));
					})
				};
			}
		}
	}
}
