/*
 * Removes duplicate users_rights rows for the ParticipateInOpeningMeeting right, keeping the first
 * id the query returns, then adds four 45-character contact columns to employees. The select runs
 * through a command and reader that are disposed before any delete is sent. The delete runs only
 * when more than one id was found.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

using CMS.DB;
using CMS.Model;

namespace CMS.Config.Updates
{
    internal class Update_020405 : LegacyUpdateBase
    {
        public override Version Version =>
            new Version(2, 4, 5);

        protected override Boolean OnUpdate()
        {
            helper.ClearSQL();
            helper.Select("users_rights", new[] { "id" }, new DBColumnFilter("name", ComparisonOperator.Equal, Rights.ParticipateInOpeningMeeting));
            List<Int32> list = new List<Int32>();
            using (DbCommand command = manager.GetCommand(helper.SQL))
            using (DbDataReader reader = command.ExecuteReader())
            {
                if (reader.HasRows)
                    while (reader.Read())
                    {
                        // Rows with a null id are skipped, so they are neither kept nor deleted.
                        if (!reader.IsDBNull(0))
                            list.Add(reader.GetInt32(0));
                    }
            }
            // With zero or one row there is nothing to deduplicate; the employee columns below
            // are still added.
            if (list.Count > 1)
            {
                helper.ClearSQL();
                List<DBFilterBase> filters = new List<DBFilterBase>();
                foreach (Int32 id in list)
                {
                    // Example: ids 4, 9 and 12, read in that order, give the filter id = 9 OR id =
                    // 12, which leaves row 4.
                    if (id != list[0])
                        filters.Add(new DBColumnFilter("id", ComparisonOperator.Equal, id));
                }
                helper.Delete("users_rights", new DBMultiFilter(FilterCombinationType.Or, filters.ToArray()));
                if (!manager.ProcessSQL(helper.SQL))
                    return false;
            }

            helper.ClearSQL();
            helper.AddColumn("employees", "private_fax", typeof(String), 45);
            helper.AddColumn("employees", "private_mobile", typeof(String), 45);
            helper.AddColumn("employees", "private_email", typeof(String), 45);
            helper.AddColumn("employees", "speed_dial", typeof(String), 45);

            // The result of this last batch is the result of the whole update.
            return manager.ProcessSQL(helper.SQL);
        }
    }
}
