using System.Data.Common;

namespace CMS.DB
{
    /// <summary>
    /// The ADO.NET settings of one <see cref="DatabaseType"/>.
    /// </summary>
    public interface IDBConfig
    {
        /// <summary>
        /// Gets the factory that creates connections and commands for the database.
        /// </summary>
        DbProviderFactory GetFactory();

        /// <summary>
        /// Gets the connection string of a connection.
        /// </summary>
        /// <param name="connection">the connection</param>
        /// <param name="includeDB">whether the database must already exist; without it, scripts
        /// can create the database</param>
        /// <param name="usePooling">whether the connection is taken from a pool</param>
        string GetConnectionString(DatabaseConnection connection, bool includeDB, bool usePooling);
    }
}
