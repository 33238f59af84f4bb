/*
 * Saves program settings and a connection list through the settings helpers and loads them back,
 * showing both round-trip through files under Globals.SettingsPath. The finally block deletes that
 * whole folder recursively, including anything that was there before the test ran.
 */
using System.Collections.Generic;
using System.IO;
using CMS.DB;
using CMS.Model;
using Xunit;

namespace CMS.Tests.Model
{
	public class SettingsTests
	{
		[Fact]
		public void ProgramSettingsAndConnectionsAreKeptInTheSettingsFolder()
		{
			try
			{
				ProgramSettingsHelper.Settings.FileCachePath = "/tmp/cache";
				ProgramSettingsHelper.Save();
				ConnectionSettingsHelper.Save(new List<DatabaseConnection> { new DatabaseConnection { Name = "site", Database = "/tmp/site.db", FileServerType = FileServerType.Directory, SMTPPort = 25 } });

				Assert.Equal("/tmp/cache", ProgramSettingsHelper.Load().FileCachePath);
				var connection = Assert.Single(ConnectionSettingsHelper.Load());
				// Comparing a tuple checks the four connection fields in one assert.
				Assert.Equal(("site", "/tmp/site.db", FileServerType.Directory, 25), (connection.Name, connection.Database, connection.FileServerType, connection.SMTPPort));
			}
			finally
			{
				Directory.Delete(Globals.SettingsPath, true);
			}
		}
	}
}
