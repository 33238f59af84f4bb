using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace CMS.DB
{
    /// <summary>
    /// Registers SQLite with Entity Framework in code (no app.config): the ADO.NET provider, the
    /// EF provider with the create-database script, and the TruncateTime function.
    /// </summary>
    public class SQLiteDbConfiguration : DbConfiguration
    {
        public SQLiteDbConfiguration()
        {
            var services = (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices));
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite", new SQLiteProviderServices(services));
            SetProviderServices("System.Data.SQLite.EF6", new SQLiteProviderServices(services));
            SQLiteFunction.RegisterFunction(typeof(TruncateTimeFunction));
        }
    }
}
