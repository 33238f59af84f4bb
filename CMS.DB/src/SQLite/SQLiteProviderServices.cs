/*
 * Wraps the SQLite Entity Framework provider services handed to it. Command definitions and
 * manifests pass straight through, while existence checks and schema creation are answered here.
 * The create script takes two passes over the store model's single container. First every
 * association becomes a foreign-key clause keyed by its dependent column. Then each table's
 * columns are written with that clause appended.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;

namespace CMS.DB
{
    /// <summary>
    /// SQLite's Entity Framework provider, which can't script a schema or tell whether a database
    /// exists: this one hands everything else on to it and writes the create-database script from
    /// the store model (tables, primary keys, foreign keys).
    /// </summary>
    internal class SQLiteProviderServices : DbProviderServices
    {
        /// <summary>
        /// The wrapped provider; each pass-through override calls its public counterpart.
        /// </summary>
        private readonly DbProviderServices services;

        public SQLiteProviderServices(DbProviderServices services)
        {
            this.services = services;
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return services.CreateCommandDefinition(providerManifest, commandTree);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return services.GetProviderManifestToken(connection);
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return services.GetProviderManifest(manifestToken);
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            // Only the presence of the file is checked; the timeout and store model are not used.
            return File.Exists(new SQLiteConnectionStringBuilder(connection.ConnectionString).DataSource);
        }

        /// <summary>
        /// One CREATE TABLE per table; an identity key is SQLite's INTEGER PRIMARY KEY and each
        /// foreign key is written with its column (as <see cref="SQLiteHelper"/> does).
        /// </summary>
        protected override string DbCreateDatabaseScript(string providerManifestToken, StoreItemCollection storeItemCollection)
        {
            // Single() requires exactly one entity container in the store model and throws
            // otherwise.
            var container = storeItemCollection.GetItems<EntityContainer>().Single();
            var tables = container.BaseEntitySets.OfType<EntitySet>().ToList();
            var foreignKeys = new Dictionary<EdmProperty, string>();
            foreach (var set in container.BaseEntitySets.OfType<AssociationSet>())
            {
                var constraint = set.ElementType.Constraint;
                // FromRole is the principal end and ToProperties are the dependent's columns, so
                // the clause sits on the child column and points at the parent's key.
                var principal = (AssociationEndMember)constraint.FromRole;
                var table = tables.First(x => x.ElementType == principal.GetEntityType());
                // Single() allows one column per foreign key; a composite constraint throws. The
                // constraint takes the association's name, and ON DELETE CASCADE is written only
                // when the principal end cascades.
                foreignKeys[constraint.ToProperties.Single()] = " CONSTRAINT " + SQLiteHelper.Quote(set.ElementType.Name)
                    + " REFERENCES " + SQLiteHelper.Quote(table.Table) + " (" + SQLiteHelper.Quote(constraint.FromProperties.Single().Name) + ")"
                    + (principal.DeleteBehavior == OperationAction.Cascade ? " ON DELETE CASCADE" : "");
            }

            var script = new StringBuilder();
            foreach (var table in tables)
            {
                var keys = table.ElementType.KeyProperties;
                // Only a lone store-generated key becomes an inline INTEGER PRIMARY KEY
                // AUTOINCREMENT. Any other key goes into a table-level PRIMARY KEY clause added
                // after the columns.
                var identity = keys.Count == 1 && keys[0].IsStoreGeneratedIdentity;
                var columns = table.ElementType.Properties.Select(x => SQLiteHelper.Quote(x.Name) + " "
                    + (identity && keys[0] == x ? "INTEGER PRIMARY KEY AUTOINCREMENT" : StoreType(x) + (x.Nullable ? "" : " NOT NULL"))
                    + (foreignKeys.TryGetValue(x, out var reference) ? reference : "")).ToList();
                if (!identity) columns.Add("PRIMARY KEY (" + string.Join(", ", keys.Select(x => SQLiteHelper.Quote(x.Name))) + ")");
                script.AppendLine("CREATE TABLE " + SQLiteHelper.Quote(table.Table) + " (" + string.Join(", ", columns) + ");");
            }
            return script.ToString();
        }

        private static string StoreType(EdmProperty property)
        {
            var name = property.TypeUsage.EdmType.Name;
            // Length wins over precision: a type with MaxLength 50 becomes name(50), precision 18
            // with scale 2 gives name(18, 2), and a type without these keeps its bare name.
            if (property.MaxLength.HasValue) return name + "(" + property.MaxLength + ")";
            if (property.Precision.HasValue && property.Scale.HasValue) return name + "(" + property.Precision + ", " + property.Scale + ")";
            return name;
        }
    }
}
