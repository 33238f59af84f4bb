using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using CMS.DB;
using CMS.Model;
using Xunit;

namespace CMS.Tests.DB
{
	/// <summary>
	/// Each statement of the SQLite helper, run on a SQLite file as the update steps run them.
	/// </summary>
	public class SQLiteHelperTests : IDisposable
	{
		readonly TestDatabase database = new TestDatabase(false);
		readonly ISQLHelper helper = DBFactory.Instance.GetSQLHelper(DatabaseType.SQLite);

		public void Dispose() => database.Dispose();

		/// <summary>
		/// Executes everything queued since the last call as one script, then clears the helper, so
		/// the next batch holds only the statements added after this point.
		/// </summary>
		void Run()
		{
			database.Execute(helper.SQL);
			helper.ClearSQL();
		}

		object[] Column(string table, string column) => database.Query($"PRAGMA table_info({table})").SingleOrDefault(x => (string)x[1] == column);

		[SkippableFact]
		public void CreateDBMakesTheFileThatIncludeDBNeedsAndDeleteDBRemovesIt()
		{
			// A random name under the temp folder ensures the file doesn't exist yet, so the first
			// open below can fail.
			var connection = new DatabaseConnection { DatabaseType = DatabaseType.SQLite, Database = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db") };
			var config = DBFactory.Instance.GetConfig(DatabaseType.SQLite);
			// With these connection-string flags, the open fails while the file is missing. The
			// same open succeeding later proves that CreateDB made the file.
			Assert.Throws<SQLiteException>(() => new SQLiteConnection(config.GetConnectionString(connection, true, false)).Open());

			// The statements CreateDB queues are run on a connection opened with the second flag
			// false, and only then does the earlier failing open succeed.
			helper.CreateDB(connection);
			using (var created = new SQLiteConnection(config.GetConnectionString(connection, false, false)))
			{
				created.Open();
				using var command = created.CreateCommand();
				command.CommandText = helper.SQL;
				command.ExecuteNonQuery();
			}
			using (var opened = new SQLiteConnection(config.GetConnectionString(connection, true, false)))
			{
				opened.Open();
			}

			helper.DeleteDB(connection);
			Assert.False(File.Exists(connection.Database));
		}

		[SkippableFact]
		public void TableColumnsAndForeignKeysOfOneBatchAreCreatedTogether()
		{
			helper.AddTable("parents", new PrimaryKeyDefinition("id", typeof(int)));
			helper.AddColumn("parents", "name", typeof(string), 45);
			helper.AddTable("children", new PrimaryKeyDefinition("id", typeof(int)));
			helper.AddColumn("children", "parent_id", typeof(int));
			// The insert below leaves out done and reads back false, which depends on the extra
			// arguments given here.
			helper.AddColumn("children", "done", typeof(bool), null, false, false);
			// The order of the two update types is update first, then delete, as the
			// foreign_key_list check and the cascade into links below show.
			helper.AddForeignKey("children", "FK_child_parent", "parent_id", "parents", "id", ForeignKeyUpdateType.Cascade, ForeignKeyUpdateType.Cascade);
			helper.AddTable("links", new PrimaryKeyDefinition("parent_id", typeof(int), false), new PrimaryKeyDefinition("child_id", typeof(int), false));
			helper.AddForeignKey("links", "FK_link_child", "child_id", "children", "id", ForeignKeyUpdateType.NoAction, ForeignKeyUpdateType.Cascade);
			Run();

			database.Execute("INSERT INTO parents (name) VALUES ('a'); INSERT INTO children (parent_id) VALUES (1); INSERT INTO links VALUES (1, 1)");
			// The values come back as different CLR types: the key as a long, parent_id as an int
			// and done as a bool.
			Assert.Equal(new object[] { 1L, 1, false }, database.Query("SELECT id, parent_id, done FROM children").Single());
			// Index 5 of table_info is the column's position in the primary key, or 0 if it isn't
			// part of it. A count of two shows both columns of links form one composite key.
			Assert.Equal(2, database.Query("PRAGMA table_info(links)").Count(x => (long)x[5] > 0));
			var foreignKey = database.Query("PRAGMA foreign_key_list(children)").Single();
			// From index 2, foreign_key_list gives the referenced table, the local column, the
			// referenced column, the on-update action and the on-delete action.
			Assert.Equal(new object[] { "parents", "parent_id", "id", "CASCADE", "CASCADE" }, foreignKey.Skip(2).Take(5).ToArray());
			// No parent with id 7 exists, so the insert fails, which shows foreign keys are
			// enforced on this connection.
			Assert.Throws<SQLiteException>(() => database.Execute("INSERT INTO children (parent_id) VALUES (7)"));

			// Deleting the parent cascades to its child, and the child's delete cascades to links,
			// so links ends up empty.
			database.Execute("DELETE FROM parents");
			Assert.Empty(database.Query("SELECT * FROM links"));
		}

		[SkippableFact]
		public void ChangeColumnKeepsTheValuesAndDeleteColumnOnlyTheOthers()
		{
			helper.AddTable("photos", new PrimaryKeyDefinition("id", typeof(int)));
			helper.AddColumn("photos", "crc", typeof(int));
			helper.AddColumn("photos", "is_pivot", typeof(bool), null, false, false);
			helper.AddColumn("photos", "name", typeof(string), 45);
			Run();
			// The second row leaves crc NULL and is_pivot at its default.
			database.Execute("INSERT INTO photos (crc, is_pivot, name) VALUES (12345, 1, 'wall'); INSERT INTO photos (crc, name) VALUES (NULL, 'roof')");

			// One batch changes the type of crc, renames is_pivot to is_matrix, and drops name.
			helper.ChangeColumn("photos", "crc", "crc", typeof(double));
			helper.ChangeColumn("photos", "is_pivot", "is_matrix", typeof(bool), null, false, false);
			helper.DeleteColumn("photos", "name");
			Run();

			Assert.Equal("float", Column("photos", "crc")[2]);
			// Index 3 is the notnull flag, so is_matrix is NOT NULL after the change.
			Assert.Equal(1L, Column("photos", "is_matrix")[3]);
			Assert.Null(Column("photos", "is_pivot"));
			Assert.Null(Column("photos", "name"));
			// The values survive: 12345 becomes 12345.0, NULL stays DBNull, is_pivot's 1 and its
			// default read back as true and false, and the ids stay 1 and 2.
			Assert.Equal(new[] { new object[] { 1L, 12345.0, true }, new object[] { 2L, DBNull.Value, false } },
				database.Query("SELECT id, crc, is_matrix FROM photos ORDER BY id"));
		}

		[SkippableFact]
		public void ForeignKeyOfAnExistingColumnKeepsItsValuesAndOnlyOneOfTheBatchCanBeDropped()
		{
			helper.AddTable("companies", new PrimaryKeyDefinition("id", typeof(int)));
			helper.AddTable("employees", new PrimaryKeyDefinition("id", typeof(int)));
			helper.AddColumn("employees", "company_id", typeof(int));
			Run();
			database.Execute("INSERT INTO companies DEFAULT VALUES; INSERT INTO employees (company_id) VALUES (1)");

			// The key is added in a later batch, to a column that already holds a row.
			helper.AddForeignKey("employees", "FK_employees_company", "company_id", "companies", "id", ForeignKeyUpdateType.NoAction, ForeignKeyUpdateType.SetNull);
			Run();
			// With SetNull on delete, removing the company nulls the employee's company_id instead
			// of deleting the employee.
			database.Execute("DELETE FROM companies");

			Assert.Equal("companies", database.Query("PRAGMA foreign_key_list(employees)").Single()[2]);
			Assert.Equal(DBNull.Value, database.Query("SELECT company_id FROM employees").Single()[0]);
			// A key created by an earlier, already-run batch can't be dropped. The key below is
			// added and dropped in the same batch, so only the company key remains.
			Assert.Throws<NotSupportedException>(() => helper.DeleteForeignKey("employees", "FK_employees_company"));
			helper.AddColumn("employees", "boss_id", typeof(int));
			helper.AddForeignKey("employees", "FK_employees_boss", "boss_id", "employees", "id", ForeignKeyUpdateType.NoChange, ForeignKeyUpdateType.NoChange);
			helper.DeleteForeignKey("employees", "FK_employees_boss");
			Run();
			Assert.Single(database.Query("PRAGMA foreign_key_list(employees)"));
		}

		[SkippableFact]
		public void SelectUpdateAndDeleteWriteTheirFiltersAndValues()
		{
			helper.AddTable("users_rights", new PrimaryKeyDefinition("id", typeof(int)));
			helper.AddColumn("users_rights", "name", typeof(string), 45);
			helper.AddColumn("users_rights", "module", typeof(string), 45);
			Run();
			// The doubled quote stores it's, which tests that the helper quotes string values in
			// filters.
			database.Execute("INSERT INTO users_rights (name, module) VALUES ('ParticipateInOpeningMeeting', 'Concrete'); INSERT INTO users_rights (name) VALUES ('it''s'); INSERT INTO users_rights (name) VALUES ('other')");

			// The Or filter matches the row named it's and the row whose module text equals the
			// enum member name. Both rows get Time, and the third row's module stays NULL.
			helper.Update("users_rights", new[] { "module" }, new object[] { "Time" },
				new DBMultiFilter(FilterCombinationType.Or, new DBColumnFilter("name", "it's"), new DBColumnFilter("module", ComparisonOperator.Equal, ModuleType.Concrete)));
			Run();
			Assert.Equal(new[] { "Time", "Time" }, database.Query("SELECT module FROM users_rights WHERE module IS NOT NULL").Select(x => (string)x[0]));

			// The first delete matches the row named after the Rights member. The second delete,
			// with a null value, removes the row whose module is NULL, leaving only it's.
			helper.Delete("users_rights", new DBColumnFilter("name", Rights.ParticipateInOpeningMeeting));
			helper.Delete("users_rights", new DBColumnFilter("module", null));
			Run();
			// The select is read straight from the helper's SQL text instead of being run through
			// Run.
			helper.Select("users_rights", "name", "module");
			Assert.Equal(new object[] { "it's", "Time" }, database.Query(helper.SQL).Single());
		}
	}
}
