/*
 * Version 2.3.98 step that creates the concrete module's tables, changes two existing tables, and
 * registers the Concrete module with three rights. Each group of statements is queued on the
 * shared helper, run through manager.ProcessSQL and then cleared, so batches run strictly in
 * sequence. Parent tables come first: placements and delivery slips exist before the child tables
 * and the link table that reference them.
 */
using CMS.DB;
using CMS.Model;
using System;
using System.Data.Common;

namespace CMS.Config.Updates
{
    internal class Update_020398 : LegacyUpdateBase
    {
        public override Version Version => new Version(2, 3, 98);
        /// <summary>
        /// Returns true only when every batch succeeds. A failed ProcessSQL returns false
        /// immediately; the batches before it have already been sent and the ones after it never
        /// run.
        /// </summary>
        protected override bool OnUpdate()
        {

            #region Concrete tables

            #region Placement
            // The placement table has a single int key, id. Its project_id, like every parent-key
            // column in this method, uses the shorter AddColumn overload without the trailing true
            // that the optional data columns pass.
            helper.AddTable("concrete_placements", new PrimaryKeyDefinition("id", typeof(int)));
            helper.AddColumn("concrete_placements", "placement_date", typeof(DateTime), null, true);
            helper.AddColumn("concrete_placements", "wbs_id", typeof(int), null, true);
            helper.AddColumn("concrete_placements", "location", typeof(string), 45, true);
            helper.AddColumn("concrete_placements", "construction_element", typeof(string), 45, true);
            helper.AddColumn("concrete_placements", "placement_start", typeof(DateTime), null, true);
            helper.AddColumn("concrete_placements", "placement_end", typeof(DateTime), null, true);
            helper.AddColumn("concrete_placements", "quantity", typeof(double), null, true);
            helper.AddColumn("concrete_placements", "exposure_class", typeof(string), 45, true);
            // moisture_class is limited to 5 characters here and in the delivery slips, while most
            // text columns use 45.
            helper.AddColumn("concrete_placements", "moisture_class", typeof(string), 5, true);
            helper.AddColumn("concrete_placements", "project_id", typeof(int), null);
            // The project key passes Cascade for both rules. The WBS key passes Cascade and then
            // NoChange, the same pair used for the supplier key of delivery slips.
            helper.AddForeignKey("concrete_placements", "FK_concrete_placement_project",
                "project_id", "projects", "id", DB.ForeignKeyUpdateType.Cascade, DB.ForeignKeyUpdateType.Cascade);
            helper.AddForeignKey("concrete_placements", "FK_concrete_placement_wbs",
                "wbs_id", "project_wbsitems", "id", DB.ForeignKeyUpdateType.Cascade, DB.ForeignKeyUpdateType.NoChange);
            #endregion
            // Placements must exist before concrete_tests, concrete_curings and the link table can
            // reference them, so this batch runs first.
            if (!manager.ProcessSQL(helper.SQL))
            {
                return false;
            }
            // Clearing after each successful batch keeps the next ProcessSQL call from re-sending
            // statements that have already run.
            helper.ClearSQL();

            #region Delivery_slip
            // Delivery slips are the parent of seven tables created later (cements, admixtures,
            // additives, aggregates, waters, tests and the link table), so this batch has to
            // succeed before any of them.
            helper.AddTable("concrete_delivery_slips", new PrimaryKeyDefinition("id", typeof(int)));
            helper.AddColumn("concrete_delivery_slips", "supplier_id", typeof(int), null, true);
            helper.AddColumn("concrete_delivery_slips", "concrete_factory", typeof(string), 45, true);
            helper.AddColumn("concrete_delivery_slips", "slip_number", typeof(string), 45, true);
            helper.AddColumn("concrete_delivery_slips", "delivery_date", typeof(DateTime), null, true);
            helper.AddColumn("concrete_delivery_slips", "order_number", typeof(string), 45, true);
            helper.AddColumn("concrete_delivery_slips", "concrete_type", typeof(string), 45, true);
            helper.AddColumn("concrete_delivery_slips", "delivery_slip_quantity", typeof(double), null, true);
            helper.AddColumn("concrete_delivery_slips", "order_quantity", typeof(double), null, true);
            helper.AddColumn("concrete_delivery_slips", "delivered_quantity", typeof(double), null, true);
            helper.AddColumn("concrete_delivery_slips", "remaining_quantity", typeof(double), null, true);
            helper.AddColumn("concrete_delivery_slips", "truck_number", typeof(string), 45, true);
            helper.AddColumn("concrete_delivery_slips", "truck_driver", typeof(string), 45, true);
            helper.AddColumn("concrete_delivery_slips", "truck_license_plate", typeof(string), 45, true);
            helper.AddColumn("concrete_delivery_slips", "pressure_strength_class", typeof(string), 45, true);
            helper.AddColumn("concrete_delivery_slips", "target_consistency_class", typeof(string), 45, true);
            helper.AddColumn("concrete_delivery_slips", "max_water_cement_ratio", typeof(double), null, true);
            helper.AddColumn("concrete_delivery_slips", "exposition_class", typeof(string), 45, true);
            helper.AddColumn("concrete_delivery_slips", "moisture_class", typeof(string), 5, true);
            helper.AddColumn("concrete_delivery_slips", "usage", typeof(string), 45, true);
            helper.AddColumn("concrete_delivery_slips", "strength_development", typeof(string), 45, true);
            helper.AddColumn("concrete_delivery_slips", "certification_body", typeof(string), 45, true);
            helper.AddColumn("concrete_delivery_slips", "test_age", typeof(string), 45, true);
            helper.AddColumn("concrete_delivery_slips", "chloride_content", typeof(double), null, true);
            helper.AddColumn("concrete_delivery_slips", "nominal_maximum_grain_size", typeof(string), 45, true);
            helper.AddColumn("concrete_delivery_slips", "usage_period", typeof(string), 45, true);
            helper.AddColumn("concrete_delivery_slips", "raw_density_class", typeof(string), 45, true);
            helper.AddColumn("concrete_delivery_slips", "project_id", typeof(int), null);
            helper.AddColumn("concrete_delivery_slips", "loading", typeof(DateTime), null, true);
            helper.AddColumn("concrete_delivery_slips", "departure_at_plant", typeof(DateTime), null, true);
            helper.AddColumn("concrete_delivery_slips", "arrival_at_site", typeof(DateTime), null, true);
            helper.AddColumn("concrete_delivery_slips", "unloading_started", typeof(DateTime), null, true);
            helper.AddColumn("concrete_delivery_slips", "unloading_finished", typeof(DateTime), null, true);
            helper.AddColumn("concrete_delivery_slips", "distance", typeof(double), null, true);
            helper.AddColumn("concrete_delivery_slips", "delay", typeof(double), null, true);
            // added_later passes false for both trailing flags, the same pattern used later for
            // deviation_from_standards and is_matrix.
            helper.AddColumn("concrete_delivery_slips", "added_later", typeof(bool), null, false, false);
            helper.AddColumn("concrete_delivery_slips", "added_water_planned", typeof(double), null, true);
            helper.AddColumn("concrete_delivery_slips", "added_water_extra", typeof(double), null, true);
            helper.AddColumn("concrete_delivery_slips", "added_admixture_type", typeof(double), null, true);
            helper.AddColumn("concrete_delivery_slips", "added_admixture_description", typeof(double), null, true);
            helper.AddColumn("concrete_delivery_slips", "added_admixture_location", typeof(double), null, true);
            helper.AddColumn("concrete_delivery_slips", "added_admixture_dosing", typeof(double), null, true);
            helper.AddColumn("concrete_delivery_slips", "added_admixture_max", typeof(double), null, true);
            helper.AddColumn("concrete_delivery_slips", "added_admixture_quantity", typeof(double), null, true);
            helper.AddColumn("concrete_delivery_slips", "added_admixture_time", typeof(double), null, true);
            helper.AddColumn("concrete_delivery_slips", "added_admixture_responsible", typeof(double), null, true);
            helper.AddColumn("concrete_delivery_slips", "concrete_specification", typeof(string), 5, true);
            // The project key cascades on both rules as for placements, while supplier_id points
            // at companies with Cascade and NoChange.
            helper.AddForeignKey("concrete_delivery_slips", "FK_concrete_delivery_slip_project",
                "project_id", "projects", "id", DB.ForeignKeyUpdateType.Cascade, DB.ForeignKeyUpdateType.Cascade);
            helper.AddForeignKey("concrete_delivery_slips", "FK_concrete_delivery_slip_company",
                "supplier_id", "companies", "id", DB.ForeignKeyUpdateType.Cascade, DB.ForeignKeyUpdateType.NoChange);
            #endregion
            if (!manager.ProcessSQL(helper.SQL))
            {
                return false;
            }
            helper.ClearSQL();

            #region Cement
            // The cement, admixture, additive, aggregate and water tables share one shape: an id,
            // description and quantity, plus a delivery_slip_id key with Cascade on both rules.
            // They differ only in whether producer and info are present.
            helper.AddTable("concrete_cements", new PrimaryKeyDefinition("id", typeof(int)));
            helper.AddColumn("concrete_cements", "description", typeof(string), 45, true);
            helper.AddColumn("concrete_cements", "quantity", typeof(double), null, true);
            helper.AddColumn("concrete_cements", "producer", typeof(string), 45, true);
            helper.AddColumn("concrete_cements", "info", typeof(string), 45, true);
            helper.AddColumn("concrete_cements", "delivery_slip_id", typeof(int), null);
            helper.AddForeignKey("concrete_cements", "FK_concrete_cement_slip",
                "delivery_slip_id", "concrete_delivery_slips", "id", DB.ForeignKeyUpdateType.Cascade, DB.ForeignKeyUpdateType.Cascade);
            #endregion
            if (!manager.ProcessSQL(helper.SQL))
            {
                return false;
            }
            helper.ClearSQL();

            #region Admixture
            // Same columns and key rules as concrete_cements.
            helper.AddTable("concrete_admixtures", new PrimaryKeyDefinition("id", typeof(int)));
            helper.AddColumn("concrete_admixtures", "description", typeof(string), 45, true);
            helper.AddColumn("concrete_admixtures", "quantity", typeof(double), null, true);
            helper.AddColumn("concrete_admixtures", "producer", typeof(string), 45, true);
            helper.AddColumn("concrete_admixtures", "info", typeof(string), 45, true);
            helper.AddColumn("concrete_admixtures", "delivery_slip_id", typeof(int), null);
            helper.AddForeignKey("concrete_admixtures", "FK_concrete_admixture_slip",
                "delivery_slip_id", "concrete_delivery_slips", "id", DB.ForeignKeyUpdateType.Cascade, DB.ForeignKeyUpdateType.Cascade);
            #endregion
            if (!manager.ProcessSQL(helper.SQL))
            {
                return false;
            }
            helper.ClearSQL();

            #region Additive
            // Same columns and key rules as concrete_cements.
            helper.AddTable("concrete_additives", new PrimaryKeyDefinition("id", typeof(int)));
            helper.AddColumn("concrete_additives", "description", typeof(string), 45, true);
            helper.AddColumn("concrete_additives", "quantity", typeof(double), null, true);
            helper.AddColumn("concrete_additives", "producer", typeof(string), 45, true);
            helper.AddColumn("concrete_additives", "info", typeof(string), 45, true);
            helper.AddColumn("concrete_additives", "delivery_slip_id", typeof(int), null);
            helper.AddForeignKey("concrete_additives", "FK_concrete_additive_slip",
                "delivery_slip_id", "concrete_delivery_slips", "id", DB.ForeignKeyUpdateType.Cascade, DB.ForeignKeyUpdateType.Cascade);
            #endregion
            if (!manager.ProcessSQL(helper.SQL))
            {
                return false;
            }
            helper.ClearSQL();

            #region Aggregate
            // Aggregates leave out the producer column, and waters below leave out both producer
            // and info.
            helper.AddTable("concrete_aggregates", new PrimaryKeyDefinition("id", typeof(int)));
            helper.AddColumn("concrete_aggregates", "description", typeof(string), 45, true);
            helper.AddColumn("concrete_aggregates", "quantity", typeof(double), null, true);
            helper.AddColumn("concrete_aggregates", "info", typeof(string), 45, true);
            helper.AddColumn("concrete_aggregates", "delivery_slip_id", typeof(int), null);
            helper.AddForeignKey("concrete_aggregates", "FK_concrete_aggregate_slip",
                "delivery_slip_id", "concrete_delivery_slips", "id", DB.ForeignKeyUpdateType.Cascade, DB.ForeignKeyUpdateType.Cascade);
            #endregion
            if (!manager.ProcessSQL(helper.SQL))
            {
                return false;
            }
            helper.ClearSQL();

            #region Water
            helper.AddTable("concrete_waters", new PrimaryKeyDefinition("id", typeof(int)));
            helper.AddColumn("concrete_waters", "description", typeof(string), 45, true);
            helper.AddColumn("concrete_waters", "quantity", typeof(double), null, true);
            helper.AddColumn("concrete_waters", "delivery_slip_id", typeof(int), null);
            helper.AddForeignKey("concrete_waters", "FK_concrete_water_slip",
                "delivery_slip_id", "concrete_delivery_slips", "id", DB.ForeignKeyUpdateType.Cascade, DB.ForeignKeyUpdateType.Cascade);
            #endregion
            if (!manager.ProcessSQL(helper.SQL))
            {
                return false;
            }
            helper.ClearSQL();

            #region Tests
            // A test row references both a placement and a delivery slip, and both keys pass
            // Cascade on both rules, which is why this batch needs both parents to exist already.
            helper.AddTable("concrete_tests", new PrimaryKeyDefinition("id", typeof(int)));
            helper.AddColumn("concrete_tests", "placement_id", typeof(int), null);
            helper.AddColumn("concrete_tests", "delivery_slip_id", typeof(int), null);
            helper.AddColumn("concrete_tests", "test_number", typeof(string), 45, true);
            helper.AddColumn("concrete_tests", "responsible", typeof(string), 45, true);
            helper.AddColumn("concrete_tests", "sample_taken", typeof(DateTime), null, true);
            helper.AddColumn("concrete_tests", "concrete_temperature", typeof(double), null, true);
            helper.AddColumn("concrete_tests", "deviation_from_standards", typeof(double), null, false, false);
            helper.AddForeignKey("concrete_tests", "FK_concrete_test_placement",
                "placement_id", "concrete_placements", "id", DB.ForeignKeyUpdateType.Cascade, DB.ForeignKeyUpdateType.Cascade);
            helper.AddForeignKey("concrete_tests", "FK_concrete_test_delivery_slip",
                "delivery_slip_id", "concrete_delivery_slips", "id", DB.ForeignKeyUpdateType.Cascade, DB.ForeignKeyUpdateType.Cascade);
            #endregion
            if (!manager.ProcessSQL(helper.SQL))
            {
                return false;
            }
            helper.ClearSQL();

            #region Curings
            // Curings hold only their id and a placement key with Cascade on both rules.
            helper.AddTable("concrete_curings", new PrimaryKeyDefinition("id", typeof(int)));
            helper.AddColumn("concrete_curings", "placement_id", typeof(int), null);
            helper.AddForeignKey("concrete_curings", "FK_concrete_curing_placement",
                "placement_id", "concrete_placements", "id", DB.ForeignKeyUpdateType.Cascade, DB.ForeignKeyUpdateType.Cascade);
            #endregion
            if (!manager.ProcessSQL(helper.SQL))
            {
                return false;
            }
            helper.ClearSQL();

            #region Link
            // Two key definitions give the link table the composite primary key (placement_id,
            // delivery_slip_id), so a given placement and slip can be linked at most once. Both
            // parts pass false as a third argument, which the single-column id keys leave out.
            helper.AddTable("concrete_placement_delivery_slip", 
                new PrimaryKeyDefinition("placement_id", typeof(int), false),
                new PrimaryKeyDefinition("delivery_slip_id", typeof(int), false));
            // Both columns reference their parent tables, so this batch must come after placements
            // and delivery slips.
            helper.AddForeignKey("concrete_placement_delivery_slip", "FK_concrete_placement_delivery_slip_placement",
                "placement_id", "concrete_placements", "id", DB.ForeignKeyUpdateType.Cascade, DB.ForeignKeyUpdateType.Cascade);
            helper.AddForeignKey("concrete_placement_delivery_slip", "FK_concrete_placement_delivery_slip_delivery_slip",
                "delivery_slip_id", "concrete_delivery_slips", "id", DB.ForeignKeyUpdateType.Cascade, DB.ForeignKeyUpdateType.Cascade);
            
            #endregion
            if (!manager.ProcessSQL(helper.SQL))
            {
                return false;
            }
            helper.ClearSQL();

            #endregion

            #region Changes of existing
            // Renames qc_lists.is_pivot, which the 2.3.2 step adds, to is_matrix; this only works
            // once that step has run. users_rights.description is dropped in the same batch.
            helper.ChangeColumn("qc_lists", "is_pivot", "is_matrix", typeof(bool), null, false, false);
            helper.DeleteColumn("users_rights", "description");
            if (!manager.ProcessSQL(helper.SQL))
            {
                return false;
            }
            helper.ClearSQL();
            #endregion

            #region Modules & Rights
           // The module row is inserted in its own batch before the rights, which all name
           // ModuleType.Concrete.
           helper.AddToSQL(GetAddModuleSQL(ModuleType.Concrete));            
            if (!manager.ProcessSQL(helper.SQL))
            {
                return false;
            }
            helper.ClearSQL();

            // The SQL strings for the three rights are concatenated and sent as one batch straight
            // to ProcessSQL, without going through the helper.
            var right = GetAddRightSQL(Rights.ConcreteDelete, ModuleType.Concrete);
            right += GetAddRightSQL(Rights.ConcreteEdit, ModuleType.Concrete);
            right += GetAddRightSQL(Rights.ConcreteAdd, ModuleType.Concrete);
            if (!manager.ProcessSQL(right))
            {
                return false;
            }
            #endregion

            return true;
        }
    }
}
