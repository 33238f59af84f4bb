/*
 * Every public member reads through Instance, so the first call of any of them loads the saved
 * connection settings, and all later calls share that one list and its current connection.
 */
using System.Collections.Generic;
using CMS.DB;
using CMS.Model;

namespace CMS.Controllers.Configuration.Definitions
{
    /// <summary>
    /// The program's connections and the active one: one <see cref="Configuration.Config"/>, filled
    /// from the connection settings on first use.
    /// </summary>
    public static class Config
    {
        private static Configuration.Config config;

        private static Configuration.Config Instance
        {
            get
            {
                if (config == null)
                {
                    config = new Configuration.Config();
                    // Runs only while the field is null, so the settings are read once; later
                    // changes to Connections stay in the shared list.
                    config.Connections.AddRange(ConnectionSettingsHelper.Load());
                }
                return config;
            }
        }

        public static List<DatabaseConnection> Connections => Instance.Connections;

        public static DatabaseConnection GetCurrentConnection()
        {
            return Instance.GetCurrentConnection();
        }

        public static bool SetCurrentConnection(string name)
        {
            return Instance.SetCurrentConnection(name);
        }
    }
}
