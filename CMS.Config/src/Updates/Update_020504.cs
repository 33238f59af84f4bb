/*
 * Brings the qc_items, qc_templates and qc_lists tables to the 2.5.4 layout, and can run on
 * databases that already have some of the changes. A run of direct actions probes each relevant
 * column with CheckIfColumnExists and stores each answer in a bool field. A single upgrade action
 * then reads those fields and only adds, renames or drops columns where their current presence
 * calls for it. The probes must run before that action, because each of its decisions reads a
 * field they set.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using CMS.DB;
using Fluent;

namespace CMS.Config.Updates {
	class Update_020504 : UpgradeBase {
		/// <summary>
		/// Each flag records whether its probe found the named column. The flags default to false,
		/// so a probe that never ran reads as a missing column.
		/// </summary>
		private bool createdAtColumnOfQCItemsExists;
		private bool createdOnColumnOfQCItemsExists;
		private bool modifiedAtColumnOfQCItemsExists;
		private bool modifiedOnColumnOfQCItemsExists;
		/// <summary>
		/// Name and check are probed as a pair: name is renamed to check only when the old column
		/// exists and the new one does not.
		/// </summary>
		private bool nameColumnOfQCItemsExists;
		private bool checkColumnOfQCItemsExists;
		private bool descriptionColumnOfQCItemsExists;
		private bool commentsColumnOfQCItemsExists;
		private bool regulationsColumnOfQCItemsExists;
		private bool acceptanceCriteriaColumnOfQCItemsExists;
		private bool createdAtColumnOfQCTemplatesExists;
		private bool createdOnColumnOfQCTemplatesExists;
		private bool modifiedAtColumnOfQCTemplatesExists;
		private bool modifiedOnColumnOfQCTemplatesExists;
		private bool nameColumnOfQCTemplatesExists;
		private bool checkColumnOfQCTemplatesExists;
		private bool regulationsColumnOfQCTemplatesExists;
		private bool acceptanceCriteriaColumnOfQCTemplatesExists;
		private bool createdAtColumnOfQCListsExists;
		private bool createdOnColumnOfQCListsExists;
		private bool modifiedAtColumnOfQCListsExists;
		private bool modifiedOnColumnOfQCListsExists;
		/// <summary>
		/// Old qc_lists columns that the upgrade drops when they are present.
		/// </summary>
		private bool dateCreatedColumnOfQCListsExists;
		private bool reasonColumnOfQCListsExists;
		private bool checkedOnColumnOfQCListsExists;
		/// <summary>
		/// Set by probing qc_item_photos.qc_item_id. A missing table fails that probe the same way
		/// a missing column does, so this flag also decides whether the table is created.
		/// </summary>
		private bool photosTableExists;

		public override Version Version {
			get {
				return new Version(2, 5, 4);
			}
		}

		/// <summary>
		/// Each probe lambda returns true whatever it found, so the result lives only in the field
		/// it sets. The probes depend only on the current schema, so their order among themselves
		/// does not matter.
		/// </summary>
		protected override List<DBAction> Actions {
			get {
				return new List<DBAction>() {
					new DBDirectManipulationAction(() => {
						this.createdAtColumnOfQCItemsExists = this.CheckIfColumnExists("qc_items", "created_at");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.modifiedAtColumnOfQCItemsExists = this.CheckIfColumnExists("qc_items", "modified_at");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.createdOnColumnOfQCItemsExists = this.CheckIfColumnExists("qc_items", "created_on");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.modifiedOnColumnOfQCItemsExists = this.CheckIfColumnExists("qc_items", "modified_on");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.nameColumnOfQCItemsExists = this.CheckIfColumnExists("qc_items", "name");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.checkColumnOfQCItemsExists = this.CheckIfColumnExists("qc_items", "check");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.descriptionColumnOfQCItemsExists = this.CheckIfColumnExists("qc_items", "description");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.commentsColumnOfQCItemsExists = this.CheckIfColumnExists("qc_items", "comments");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.regulationsColumnOfQCItemsExists = this.CheckIfColumnExists("qc_items", "regulations");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.acceptanceCriteriaColumnOfQCItemsExists = this.CheckIfColumnExists("qc_items", "acceptancecriteria");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.createdAtColumnOfQCTemplatesExists = this.CheckIfColumnExists("qc_templates", "created_at");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.modifiedAtColumnOfQCTemplatesExists = this.CheckIfColumnExists("qc_templates", "modified_at");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.createdOnColumnOfQCTemplatesExists = this.CheckIfColumnExists("qc_templates", "created_on");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.modifiedOnColumnOfQCTemplatesExists = this.CheckIfColumnExists("qc_templates", "modified_on");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.nameColumnOfQCTemplatesExists = this.CheckIfColumnExists("qc_templates", "name");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.checkColumnOfQCTemplatesExists = this.CheckIfColumnExists("qc_templates", "check");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.regulationsColumnOfQCTemplatesExists = this.CheckIfColumnExists("qc_templates", "regulations");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.acceptanceCriteriaColumnOfQCTemplatesExists = this.CheckIfColumnExists("qc_templates", "acceptancecriteria");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.createdAtColumnOfQCListsExists = this.CheckIfColumnExists("qc_lists", "created_at");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.modifiedAtColumnOfQCListsExists = this.CheckIfColumnExists("qc_lists", "modified_at");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.createdOnColumnOfQCListsExists = this.CheckIfColumnExists("qc_lists", "created_on");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.modifiedOnColumnOfQCListsExists = this.CheckIfColumnExists("qc_lists", "modified_on");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.dateCreatedColumnOfQCListsExists = this.CheckIfColumnExists("qc_lists", "datecreated");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.reasonColumnOfQCListsExists = this.CheckIfColumnExists("qc_lists", "reason");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						this.checkedOnColumnOfQCListsExists = this.CheckIfColumnExists("qc_lists", "checkedon");

						return true;
					}),

					new DBDirectManipulationAction(() => {
						// Selecting a column of qc_item_photos serves as the table check: if the
						// table is absent, the select throws and the flag is false.
						this.photosTableExists = this.CheckIfColumnExists("qc_item_photos", "qc_item_id");

						return true;
					}),

					new DBUpgradeAction(() => {
						// Every step below is guarded by a flag. On a schema already in the 2.5.4
						// layout, the old columns are absent and the new ones present, so nothing
						// is changed.
						if(this.createdAtColumnOfQCItemsExists) {
							this.helper.DeleteColumn("qc_items", "created_at");
						}

						if(this.modifiedAtColumnOfQCItemsExists) {
							this.helper.DeleteColumn("qc_items", "modified_at");
						}

						// created_on and modified_on are added only when missing, so an existing
						// column and its values are left alone.
						if(!this.createdOnColumnOfQCItemsExists) {
							this.helper.AddColumn("qc_items", "created_on", typeof(DateTime), null, true);
						}

						if(!this.modifiedOnColumnOfQCItemsExists) {
							this.helper.AddColumn("qc_items", "modified_on", typeof(DateTime), null, true);
						}

						// The rename runs only when name exists and check does not. If both exist,
						// name stays as it is; if neither exists, check is not created either.
						if(this.nameColumnOfQCItemsExists && !this.checkColumnOfQCItemsExists) {
							this.helper.ChangeColumn("qc_items", "name", "check", typeof(string), 1024, true); ;
						}

						if(this.descriptionColumnOfQCItemsExists && !this.commentsColumnOfQCItemsExists) {
							this.helper.ChangeColumn("qc_items", "description", "comments", typeof(string), 1024, true); ;
						}

						if(this.regulationsColumnOfQCItemsExists && !this.acceptanceCriteriaColumnOfQCItemsExists) {
							this.helper.ChangeColumn("qc_items", "regulations", "acceptanceCriteria", typeof(string), 1024, true); ;
						}

						if(this.createdAtColumnOfQCTemplatesExists) {
							this.helper.DeleteColumn("qc_templates", "created_at");
						}

						if(this.modifiedAtColumnOfQCTemplatesExists) {
							this.helper.DeleteColumn("qc_templates", "modified_at");
						}

						if(!this.createdOnColumnOfQCTemplatesExists) {
							this.helper.AddColumn("qc_templates", "created_on", typeof(DateTime), null, true);
						}

						if(!this.modifiedOnColumnOfQCTemplatesExists) {
							this.helper.AddColumn("qc_templates", "modified_on", typeof(DateTime), null, true);
						}

						if(this.nameColumnOfQCTemplatesExists && !this.checkColumnOfQCTemplatesExists) {
							this.helper.ChangeColumn("qc_templates", "name", "check", typeof(string), 1024, true); ;
						}

						if(this.regulationsColumnOfQCTemplatesExists && !this.acceptanceCriteriaColumnOfQCTemplatesExists) {
							this.helper.ChangeColumn("qc_templates", "regulations", "acceptanceCriteria", typeof(string), 1024, true); ;
						}

						if(this.createdAtColumnOfQCListsExists) {
							this.helper.DeleteColumn("qc_lists", "created_at");
						}

						if(this.modifiedAtColumnOfQCListsExists) {
							this.helper.DeleteColumn("qc_lists", "modified_at");
						}

						if(!this.createdOnColumnOfQCListsExists) {
							this.helper.AddColumn("qc_lists", "created_on", typeof(DateTime), null, true);
						}

						if(!this.modifiedOnColumnOfQCListsExists) {
							this.helper.AddColumn("qc_lists", "modified_on", typeof(DateTime), null, true);
						}

						// datecreated and reason are dropped without their values being copied
						// anywhere, unlike the renamed qc_items and qc_templates columns.
						if(this.dateCreatedColumnOfQCListsExists) {
							this.helper.DeleteColumn("qc_lists", "datecreated");
						}

						if(this.reasonColumnOfQCListsExists) {
							this.helper.DeleteColumn("qc_lists", "reason");
						}

						// checkedon is added only when the probe did not find it.
						if(!this.checkedOnColumnOfQCListsExists) {
							this.helper.AddColumn("qc_lists", "checkedon", typeof(DateTime), null, true);
						}

						if(!this.photosTableExists) {
							// The composite key of qc_item_id and photo_id lets each item and
							// photo pair appear once. The two foreign keys tie those ids to
							// qc_items and photos.
							this.helper.AddTable("qc_item_photos", new PrimaryKeyDefinition("qc_item_id", typeof(int), false), new PrimaryKeyDefinition("photo_id", typeof(int), false));
							this.helper.AddForeignKey("qc_item_photos", "FK_qcitemphoto_item", "qc_item_id", "qc_items", "id", ForeignKeyUpdateType.NoAction, ForeignKeyUpdateType.NoAction);
							this.helper.AddForeignKey("qc_item_photos", "FK_qcitemphoto_photo", "photo_id", "photos", "id", ForeignKeyUpdateType.NoAction, ForeignKeyUpdateType.NoAction);
						}
					})
				};
			}
		}

		/// <summary>
		/// Returns true when a SELECT of the single column runs without throwing, and false on any
		/// exception, such as an unknown column or table. Exceptions with other causes also come
		/// back as false. The reader is opened only to make the command run and is never read.
		/// </summary>
		private bool CheckIfColumnExists(string tableName, string columnName) {
			// The select is written into helper.SQL, replacing whatever SQL the helper held before
			// this probe.
			this.helper.Select(tableName, new string[] { columnName });

			try {
				using (DbCommand command = this.manager.GetCommand(this.helper.SQL, true)) {
					// Returning inside the using blocks still disposes both the reader and the
					// command before the result reaches the caller.
					using (DbDataReader reader = command.ExecuteReader()) { return true; }
				}
			} catch {}

			return false;
		}
	}
}
