/*
 * Creates the concrete_register_items table, links it to companies, projects and concrete
 * placements, and adds a right for the concrete module. OnUpdate runs three batches in order. Each
 * batch starts with ClearSQL, queues statements on the shared helper, and passes helper.SQL to
 * manager.ProcessSQL. A false result from any batch ends the update with false, and the later
 * batches are not run.
 */
using System;

using CMS.DB;
using CMS.Model;

namespace CMS.Config.Updates
{
    internal class Update_020399 : LegacyUpdateBase
    {
        public override Version Version => 
            new Version(2, 3, 99);

        protected override Boolean OnUpdate()
        {
            helper.ClearSQL();
            // This table must be created and processed before the second batch, because the
            // foreign key from concrete_placements.concrete_id refers to
            // concrete_register_items.id.
            helper.AddTable("concrete_register_items", new PrimaryKeyDefinition("id", typeof(Int32)));
            // Of the columns in this table, only company_id passes the extra default and flag
            // arguments. The columns after it use the short overloads, with just a type and, for
            // strings, a length from 5 to 256.
            helper.AddColumn("concrete_register_items", "company_id", typeof(Int32), default(Int32?), false);
            helper.AddColumn("concrete_register_items", "concrete_kind", typeof(String), 5);
            helper.AddColumn("concrete_register_items", "number", typeof(String), 20);
            helper.AddColumn("concrete_register_items", "concrete_number_site", typeof(String), 20);
            helper.AddColumn("concrete_register_items", "strength_class", typeof(String), 20);
            // test_age starts as an Int32, and Update_020400 turns it into a 45-character string.
            helper.AddColumn("concrete_register_items", "test_age", typeof(Int32));
            helper.AddColumn("concrete_register_items", "exposition_class", typeof(String), 45);
            helper.AddColumn("concrete_register_items", "moisture_class", typeof(String), 5);
            helper.AddColumn("concrete_register_items", "consistency_class", typeof(String), 20);
            helper.AddColumn("concrete_register_items", "max_grain_size", typeof(Int32));
            helper.AddColumn("concrete_register_items", "chloride_class", typeof(String), 20);
            helper.AddColumn("concrete_register_items", "raw_density_class", typeof(String), 20);
            helper.AddColumn("concrete_register_items", "raw_density_target_heavy_concrete", typeof(Int32));
            helper.AddColumn("concrete_register_items", "performance_class", typeof(String), 20);
            helper.AddColumn("concrete_register_items", "monitoring_class", typeof(String), 5);
            helper.AddColumn("concrete_register_items", "cement_kind", typeof(String), 45);
            helper.AddColumn("concrete_register_items", "aggregate_kind", typeof(String), 45);
            helper.AddColumn("concrete_register_items", "req_frost_resistance", typeof(String), 45);
            helper.AddColumn("concrete_register_items", "strength_development", typeof(String), 20);
            helper.AddColumn("concrete_register_items", "fresh_concrete_temperature", typeof(String), 20);
            helper.AddColumn("concrete_register_items", "temperature_development", typeof(String), 20);
            helper.AddColumn("concrete_register_items", "water_penetration_resistance", typeof(String), 20);
            helper.AddColumn("concrete_register_items", "splitting_tensile_strength", typeof(String), 20);
            helper.AddColumn("concrete_register_items", "tensile_strength", typeof(String), 20);
            helper.AddColumn("concrete_register_items", "modulus_of_elasticity", typeof(String), 20);
            helper.AddColumn("concrete_register_items", "other_technical_requirements", typeof(String), 256);
            helper.AddColumn("concrete_register_items", "admixtures", typeof(String), 20);
            helper.AddColumn("concrete_register_items", "additives", typeof(String), 20);
            helper.AddColumn("concrete_register_items", "field_of_application", typeof(String), 256);
            helper.AddColumn("concrete_register_items", "project_id", typeof(Int32));
            helper.AddColumn("concrete_register_items", "concrete_specification", typeof(String), 5);

            // Both register keys point at an id column and pass Restrict for both rules. A
            // referenced company or project is therefore not removed or re-keyed while register
            // items point at it.
            helper.AddForeignKey("concrete_register_items", "FK_register_company", "company_id", "companies", "id", ForeignKeyUpdateType.Restrict, ForeignKeyUpdateType.Restrict);
            helper.AddForeignKey("concrete_register_items", "FK_register_project", "project_id", "projects", "id", ForeignKeyUpdateType.Restrict, ForeignKeyUpdateType.Restrict);

            if (!manager.ProcessSQL(helper.SQL))
                return false;

            helper.ClearSQL();
            helper.AddColumn("concrete_placement_delivery_slip", "percent", typeof(Double), default(Int32?), false, 1);
            helper.AddColumn("concrete_placements", "concrete_id", typeof(Int32));
            // This key passes Restrict and then SetNull, unlike the Restrict pair on the register
            // keys. So in one of its two cases, concrete_id is cleared instead of the change being
            // blocked.
            helper.AddForeignKey("concrete_placements", "FK_concrete_placement_concrete", "concrete_id", "concrete_register_items", "id", ForeignKeyUpdateType.Restrict, ForeignKeyUpdateType.SetNull);

            if (!manager.ProcessSQL(helper.SQL))
                return false;

            helper.ClearSQL();
            // Update_020405 later looks this right up by name in users_rights and removes
            // duplicate rows.
            helper.AddToSQL(GetAddRightSQL(Rights.ParticipateInOpeningMeeting, ModuleType.Concrete));

            if (!manager.ProcessSQL(helper.SQL))
                return false;

            return true;
        }
    }
}
