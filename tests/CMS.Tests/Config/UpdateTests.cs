/*
 * Tests the list of database updates held by UpdateFactory: how many there are, that they are in
 * version order, the current version, and that a new database already stands at that version. It
 * then runs single steps against small, hand-built schemas. Every step needs SetConnection before
 * Update. A step returns false and raises its Error event when an action fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CMS.Config.Updates;
using Xunit;

namespace CMS.Tests.ConfigTool
{
	public class UpdateTests
	{
		[SkippableFact]
		public void DatabaseCreatedAtTheCurrentVersionNeedsNoStepAndTheLastStepsRunOnIt()
		{
			TestDatabase.SkipUnlessSQLiteLoads();
			using var database = new ClientDatabase();
			using var context = database.CreateContext();
			var version = Version.Parse(context.ApplicationSettings.Single().Version);
			var updates = UpdateFactory.Instance.DBUpdates;

			// Registering a new step changes this count and the current version asserted two lines
			// below, so the two must change together.
			Assert.Equal(19, updates.Count);
			// The registered list must already be in ascending version order: sorting it must
			// change nothing.
			Assert.Equal(updates.OrderBy(x => x.Version).Select(x => x.Version), updates.Select(x => x.Version));
			Assert.Equal(new Version(2, 6, 4), UpdateFactory.Instance.CurrentVersion);
			Assert.Equal(UpdateFactory.Instance.CurrentVersion, version);
			// No step may be newer than the version a fresh database is created with.
			Assert.DoesNotContain(updates, x => x.Version > version);
			// 2.6.3 and 2.6.4 only ask for the reports to be imported again.
			foreach (var update in updates.Where(x => x.Version >= new Version(2, 6, 3)))
			{
				Assert.True(update.ImportReports);
				// Each step gets the connection before Update. Both of these steps must run
				// cleanly on a database that is already current.
				update.SetConnection(database.Connection);
				Assert.True(update.Update());
			}
		}

		[SkippableFact]
		public void LegacyStepRunsItsBatchesAndAddsARightOfItsModule()
		{
			using var database = new TestDatabase(false);
			// Only the tables the step touches are created. The modules rows get the IDs 1 and 2
			// in insertion order, and one delivery slip row lets the new percent column be read
			// back.
			database.Execute("CREATE TABLE companies (id INTEGER PRIMARY KEY); CREATE TABLE projects (id INTEGER PRIMARY KEY);" +
				"CREATE TABLE concrete_placements (id INTEGER PRIMARY KEY); CREATE TABLE concrete_placement_delivery_slip (placement_id int);" +
				"CREATE TABLE modules (id INTEGER PRIMARY KEY, name ntext, is_project_based bit); CREATE TABLE users_rights (id INTEGER PRIMARY KEY, name ntext, module_id int);" +
				"INSERT INTO modules (name, is_project_based) VALUES ('Photos', 1), ('Concrete', 1); INSERT INTO concrete_placement_delivery_slip VALUES (7)");
			var update = new Update_020399();
			update.SetConnection(database.Connection);

			Assert.True(update.Update());

			// The new right is added to the second module (ID 2), which matches its name, not to
			// the first.
			Assert.Equal(new object[] { "ParticipateInOpeningMeeting", 2 }, database.Query("SELECT name, module_id FROM users_rights").Single());
			// The existing slip row reads 1.0 in the column the step adds.
			Assert.Equal(1.0, database.Query("SELECT percent FROM concrete_placement_delivery_slip").Single()[0]);
			// In SQLite's foreign_key_list result, columns 2, 3 and 6 are the referenced table,
			// the local column and the on-delete action.
			Assert.Contains(database.Query("PRAGMA foreign_key_list(concrete_placements)"), x => (string)x[2] == "concrete_register_items" && (string)x[3] == "concrete_id" && (string)x[6] == "SET NULL");
		}

		[SkippableFact]
		public void UpgradeStepRunsItsActionsInOrderAndStopsAtTheFirstThatFails()
		{
			using var database = new TestDatabase(false);
			var errors = new List<string>();
			var update = new Update_020414();
			update.SetConnection(database.Connection);
			update.Error += (o, e) => errors.Add(e.Message);

			// On an empty database, the first action fails because deficiency_statuses does not
			// exist, and that one error is the only one raised.
			Assert.False(update.Update());
			Assert.Contains("deficiency_statuses", Assert.Single(errors));

			database.Execute("CREATE TABLE deficiency_statuses (id INTEGER PRIMARY KEY, name_de ntext, name_en ntext);" +
				"INSERT INTO deficiency_statuses (name_de, name_en) VALUES ('Offen', 'Open'), ('Abgeschlossen', 'Done'), ('Erledigt', 'Finished')");
			// The same instance can run again once the table exists, because nothing from the
			// failed run is kept.
			Assert.True(update.Update());
			// Ordered by ID, the Open row stays open, while the Done and Finished rows become
			// closed.
			Assert.Equal(new[] { false, true, true }, database.Query("SELECT deficiency_closed FROM deficiency_statuses ORDER BY id").Select(x => (bool)x[0]));
		}
	}
}
