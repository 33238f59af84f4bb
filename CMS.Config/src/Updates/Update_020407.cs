/*
 * Brings the schema to 2.4.7: employees whose company_id is null are deleted, then company_id is
 * changed and its company foreign key dropped and re-added, in two SQL batches.
 */
using System;
using CMS.DB;

namespace CMS.Config.Updates {
	class Update_020407 : LegacyUpdateBase {
		public override Version Version {
			get {
				return new Version(2, 4, 7);
			}
		}

		protected override bool OnUpdate() {
			helper.ClearSQL();

			//-- Delete all employees without company
			helper.Delete("employees", new DBColumnFilter("company_id", null));
			// A false result from this batch ends the update at once, so the column change never
			// runs while null rows remain.
			if (!manager.ProcessSQL(helper.SQL, true)) { return false; }

			helper.ClearSQL();

			//-- Only allow employees to belong to a company
			helper.ChangeColumn("employees", "company_id", "company_id", typeof(int), null, false);
			helper.DeleteForeignKey("employees", "FK_employees_company");
			helper.AddForeignKey("employees", "FK_employees_company", "company_id", "companies", "id", ForeignKeyUpdateType.NoAction, ForeignKeyUpdateType.NoAction);
			if (!manager.ProcessSQL(helper.SQL, true)) { return false; }

			return true;
		}
	}
}
