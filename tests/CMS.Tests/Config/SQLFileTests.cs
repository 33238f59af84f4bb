/*
 * Tests DataHelper.ProcessSQLFile, which runs a script's statements against a connection. Lines
 * starting with -- are raised through the Message event. A failing statement raises exactly one
 * Error, and the statements before it are not kept. A path to no file is reported through Error
 * and returns false.
 */
using System.Collections.Generic;
using System.IO;
using CMS.Config.Helpers;
using Xunit;

namespace CMS.Tests.ConfigTool
{
	public class SQLFileTests
	{
		[SkippableFact]
		public void ScriptFileRunsItsStatementsAndShowsItsComments()
		{
			using var database = new TestDatabase(false);
			var file = Path.GetTempFileName();
			// The CREATE statement spans two lines and still runs, so statements are not split at
			// line ends.
			File.WriteAllText(file, "-- Creating the table\nCREATE TABLE notes (id int,\n text ntext);\n\nINSERT INTO notes VALUES (1, 'a');\n");
			var messages = new List<string>();
			var dataHelper = new DataHelper();
			dataHelper.Message += (o, e) => messages.Add(e.Message);

			Assert.True(dataHelper.ProcessSQLFile(file, database.Connection));

			File.Delete(file);
			Assert.Contains("Creating the table", messages);
			Assert.Equal(new object[] { 1, "a" }, Assert.Single(database.Query("SELECT id, text FROM notes")));
		}

		[SkippableFact]
		public void FailingStatementRollsBackTheWholeFile()
		{
			using var database = new TestDatabase(false);
			database.Execute("CREATE TABLE notes (id int)");
			var errors = new List<string>();
			var dataHelper = new DataHelper();
			dataHelper.Error += (o, e) => errors.Add(e.Message);

			// The first INSERT is valid on its own. The empty table checked below shows that the
			// whole script is undone once the second INSERT fails.
			Assert.False(dataHelper.ProcessSQLFile(new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("INSERT INTO notes VALUES (1);\nINSERT INTO missing VALUES (2);"))), database.Connection));

			Assert.Contains("INSERT INTO missing", Assert.Single(errors));
			Assert.Empty(database.Query("SELECT id FROM notes"));
		}

		[Fact]
		public void MissingScriptFileIsReported()
		{
			var errors = new List<string>();
			var dataHelper = new DataHelper();
			dataHelper.Error += (o, e) => errors.Add(e.Message);

			// The missing file is reported before the connection is used, so null is enough here.
			Assert.False(dataHelper.ProcessSQLFile(Path.Combine(Path.GetTempPath(), "missing.sql"), null));
			Assert.Single(errors);
		}
	}
}
