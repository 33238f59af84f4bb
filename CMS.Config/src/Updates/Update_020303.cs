/*
 * Version 2.3.3 step that gives projects a client_id column with a foreign key to companies, then
 * fills it from project_technicalpointofcontact. The schema batch runs first so the column exists
 * before the data pass. The contact rows are read into a map from project id to company id, and
 * each project then gets its own UPDATE.
 */
using CMS.DB;
using System;

namespace CMS.Config.Updates
{
    internal class Update_020303 : LegacyUpdateBase
    {
        public override Version Version => new Version(2, 3, 3);
        protected override bool OnUpdate()
        {
            helper.AddColumn("projects", "client_id", typeof(int), null, true);
            helper.AddForeignKey("projects", "FK_projects_client",
                    "client_id", "companies", "id", ForeignKeyUpdateType.Cascade, ForeignKeyUpdateType.NoChange);
           
            


            if (!manager.ProcessSQL(helper.SQL))
            {
                return false;
            }
            // The helper accumulates statements, so without this clear the schema SQL would be
            // sent again in front of the SELECT.
            helper.ClearSQL();

            helper.Select("project_technicalpointofcontact", "project_id", "company_id");
            var dic = new System.Collections.Generic.Dictionary<int, int>();
            using (var sc = manager.GetCommand(helper.SQL))
            {
                using (var reader = sc.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Rows with a null project or company id are skipped.
                            if (reader.IsDBNull(0) || reader.IsDBNull(1))
                            {
                                continue;
                            }
                            var pId = reader.GetInt32(0);
                            // Only the first company read for a project is kept; for example, rows
                            // (5,10) and then (5,12) set project 5's client to 10.
                            if (dic.ContainsKey(pId))
                            {
                                continue;
                            }
                            var cId = reader.GetInt32(1);
                            dic.Add(pId, cId);
                        }
                    }
                }
            }
            // Each project is updated in its own batch. A failure returns false at once, and the
            // remaining projects are not processed.
            foreach (var pair in dic)
            {
                helper.ClearSQL();
                helper.Update("projects",
                   new[] { "client_id" }, new object[] { pair.Value },
                   new DBColumnFilter("id", ComparisonOperator.Equal, pair.Key));
                if (!manager.ProcessSQL(helper.SQL))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
