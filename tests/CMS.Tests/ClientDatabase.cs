using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CMS.Config.Helpers;
using CMS.DB;
using CMS.Model;

namespace CMS.Tests
{
	// Inside the namespace: at the top, CMS.Config (the configuration tool's namespace) would win.
	using Config = CMS.Controllers.Configuration.Definitions.Config;

	/// <summary>
	/// A new SQLite file database made as the configuration tool makes it (DataHelper.CreateDatabase:
	/// schema, modules, rights, roles, the user "admin" with the password "admin", the company
	/// "Testfirma", template data and a test project), registered as the current connection of the
	/// controllers; removed and deleted when disposed.
	/// </summary>
	public sealed class ClientDatabase : IDisposable
	{
		readonly TestDatabase database = new TestDatabase(false);

		public ClientDatabase()
		{
			Connection.Name = Path.GetFileName(Connection.Database);
			var messages = new List<string>();
			var dataHelper = new DataHelper();
			dataHelper.Message += (o, e) => messages.Add(e.Message);
			dataHelper.Error += (o, e) => messages.Add(e.Message);
			if (!dataHelper.CreateDatabase(Connection))
			{
				database.Dispose();
				throw new InvalidOperationException("The database was not created: " + string.Join(Environment.NewLine, messages));
			}
			Config.Connections.Add(Connection);
			Config.SetCurrentConnection(Connection.Name);
		}

		public DatabaseConnection Connection => database.Connection;

		public CMSContext CreateContext() => database.CreateContext();

		/// <summary>
		/// The ID of the test project that the database creation makes.
		/// </summary>
		public int ProjectID
		{
			get
			{
				using var context = CreateContext();
				return context.Projects.First(x => x.Name == CMS.ResX.Config.TestProject).ID;
			}
		}

		public void Dispose()
		{
			Config.Connections.Remove(Connection);
			database.Dispose();
		}
	}
}
