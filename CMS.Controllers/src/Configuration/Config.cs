using System.Collections.Generic;
using CMS.DB;

namespace CMS.Controllers.Configuration
{
    /// <summary>
    /// Holds the known connections and which one is active.
    /// </summary>
    public class Config
    {
        private DatabaseConnection currentConnection;

        /// <summary>
        /// Gets the available DB connections
        /// </summary>
        public List<DatabaseConnection> Connections { get; } = new List<DatabaseConnection>();

        /// <summary>
        /// Gets the current connection.
        /// </summary>
        public DatabaseConnection GetCurrentConnection()
        {
            return currentConnection;
        }

        /// <summary>
        /// Sets the current connection.
        /// </summary>
        public bool SetCurrentConnection(string name)
        {
            // Names are compared exactly and case-sensitively; with duplicates the first match
            // wins, and when nothing matches the current connection stays unchanged.
            foreach (var connection in Connections)
                if (connection.Name == name)
                {
                    currentConnection = connection;
                    return true;
                }
            return false;
        }
    }
}
