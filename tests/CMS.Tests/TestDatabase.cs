using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.IO;
using CMS.DB;
using CMS.Model;
using Xunit;

namespace CMS.Tests
{
	/// <summary>
	/// A new SQLite file database, made through CMS.DB with the schema of the model (as the
	/// configuration tool scripts it), and deleted when disposed.
	/// </summary>
	public sealed class TestDatabase : IDisposable
	{
		static readonly Lazy<string> sqliteMissing = new Lazy<string>(() =>
		{
			try
			{
				using var connection = new SQLiteConnection("Data Source=:memory:");
				connection.Open();
				return null;
			}
			catch (Exception ex) when (ex is DllNotFoundException || ex is BadImageFormatException || ex is TypeInitializationException || ex is EntryPointNotFoundException)
			{
				return "SQLite's native library can't be loaded on this machine: " + ex.Message;
			}
		});

		/// <summary>
		/// Skips the calling [SkippableFact] where SQLite's native library can't be loaded; the
		/// reason is printed with the result.
		/// </summary>
		public static void SkipUnlessSQLiteLoads()
		{
			Skip.If(sqliteMissing.Value != null, sqliteMissing.Value);
		}

		/// <param name="withModel">false for an empty database</param>
		public TestDatabase(bool withModel = true)
		{
			SkipUnlessSQLiteLoads();
			Connection = new DatabaseConnection { Name = "test", DatabaseType = DatabaseType.SQLite, Database = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db") };
			var helper = DBFactory.Instance.GetSQLHelper(DatabaseType.SQLite);
			helper.CreateDB(Connection);
			Execute(helper.SQL);
			if (!withModel) return;
			using var context = CreateContext();
			helper.ClearSQL();
			helper.ProcessSQLScript(((IObjectContextAdapter)context).ObjectContext.CreateDatabaseScript(), Connection.Database);
			Execute(helper.SQL);
		}

		public DatabaseConnection Connection { get; }

		/// <summary>
		/// Makes a context the way the controllers' ConnectionManager does.
		/// </summary>
		public CMSContext CreateContext()
		{
			var config = DBFactory.Instance.GetConfig(DatabaseType.SQLite);
			var connection = config.GetFactory().CreateConnection();
			connection.ConnectionString = config.GetConnectionString(Connection, true, true);
			return new CMSContext(connection, true);
		}

		/// <summary>
		/// Runs ";"-separated statements on a connection that may create the file.
		/// </summary>
		public void Execute(string sql)
		{
			using var connection = Open();
			foreach (var statement in sql.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
			{
				using var command = connection.CreateCommand();
				command.CommandText = statement;
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Gets the rows of a query.
		/// </summary>
		public List<object[]> Query(string sql)
		{
			using var connection = Open();
			using var command = connection.CreateCommand();
			command.CommandText = sql;
			using var reader = command.ExecuteReader();
			var rows = new List<object[]>();
			while (reader.Read())
			{
				var row = new object[reader.FieldCount];
				reader.GetValues(row);
				rows.Add(row);
			}
			return rows;
		}

		public void Dispose()
		{
			DBFactory.Instance.GetSQLHelper(DatabaseType.SQLite).DeleteDB(Connection);
		}

		SQLiteConnection Open()
		{
			var connection = new SQLiteConnection(DBFactory.Instance.GetConfig(DatabaseType.SQLite).GetConnectionString(Connection, false, true));
			connection.Open();
			return connection;
		}
	}
}
