using System;
using System.Collections.Generic;
using System.IO;
using CMS.Config.Helpers;
using CMS.DB;
using CMS.Model;
using Definitions = CMS.Controllers.Configuration.Definitions;

namespace CMS.Tests
{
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
			Definitions.Config.Connections.Add(Connection);
			Definitions.Config.SetCurrentConnection(Connection.Name);
		}

		public DatabaseConnection Connection => database.Connection;

		public CMSContext CreateContext() => database.CreateContext();

		public void Dispose()
		{
			Definitions.Config.Connections.Remove(Connection);
			database.Dispose();
		}
	}
}
