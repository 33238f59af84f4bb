using System.Collections.Generic;
using CMS.DB;

namespace CMS.Model
{
    /// <summary>
    /// The configured database connections, kept in Connections.xml beside the program; the
    /// connection a user works on is named in <see cref="UserSettings.Database"/>.
    /// </summary>
    public static class ConnectionSettingsHelper
    {
        private const string FileName = "Connections.xml";

        public static List<DatabaseConnection> Load()
        {
            return SettingsFile.Load<List<DatabaseConnection>>(FileName);
        }

        public static void Save(List<DatabaseConnection> connections)
        {
            SettingsFile.Save(FileName, connections);
        }
    }
}
