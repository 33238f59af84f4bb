using System.Collections.Generic;

namespace CMS.DB
{
    /// <summary>
    /// The supported databases: the configuration and the SQL helper of each
    /// <see cref="DatabaseType"/>.
    /// </summary>
    public class DBFactory
    {
        private readonly IDBConfig sqliteConfig = new SQLiteConfig();

        private DBFactory()
        {
        }

        public static DBFactory Instance { get; } = new DBFactory();

        /// <summary>
        /// Gets the configuration of a database type; null for an unknown one.
        /// </summary>
        public IDBConfig GetConfig(DatabaseType type)
        {
            return type == DatabaseType.SQLite ? sqliteConfig : null;
        }

        /// <summary>
        /// Gets a new SQL helper, with an empty buffer, for a database type.
        /// </summary>
        public ISQLHelper GetSQLHelper(DatabaseType type)
        {
            return type == DatabaseType.SQLite ? new SQLiteHelper() : null;
        }

        public List<DatabaseDefinition> GetDefinitions()
        {
            return new List<DatabaseDefinition> { new DatabaseDefinition { DatabaseType = DatabaseType.SQLite, IsFileDB = true } };
        }
    }
}
