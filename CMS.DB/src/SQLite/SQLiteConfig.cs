using System.Data.Common;
using System.Data.SQLite;

namespace CMS.DB
{
    /// <summary>
    /// The configuration of SQLite file databases.
    /// </summary>
    internal class SQLiteConfig : IDBConfig
    {
        public DbProviderFactory GetFactory()
        {
            return SQLiteFactory.Instance;
        }

        /// <summary>
        /// Foreign keys are enforced, as on a database server. Without includeDB a missing file is
        /// created when the connection opens. GUIDs are kept as text, the form in which Entity
        /// Framework's queries compare them.
        /// </summary>
        public string GetConnectionString(DatabaseConnection connection, bool includeDB, bool usePooling)
        {
            return new SQLiteConnectionStringBuilder
            {
                DataSource = connection.Database,
                FailIfMissing = includeDB,
                Pooling = usePooling,
                ForeignKeys = true,
                BinaryGUID = false
            }.ConnectionString;
        }
    }
}
