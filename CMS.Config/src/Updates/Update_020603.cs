/*
 * Declares version 2.6.3 and overrides only ImportReports, which it sets to true.
 */
using System;
using CMS.DB;

namespace CMS.Config.Updates {
	class Update_020603 : UpgradeBase {
		public override Version Version {
			get {
				return new Version(2, 6, 3);
			}
		}

		public override bool ImportReports {
			get {
				return true;
			}
		}
	}
}
