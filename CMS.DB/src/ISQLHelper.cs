using System;

namespace CMS.DB
{
    /// <summary>
    /// Writes the statements of one database dialect into a buffer, <see cref="SQL"/>, which the
    /// caller runs (statements are separated by ";") and empties with <see cref="ClearSQL"/>.
    /// </summary>
    public interface ISQLHelper
    {
        /// <summary>
        /// Gets the statements written so far.
        /// </summary>
        string SQL { get; }

        void ClearSQL();

        void AddToSQL(string sql);

        /// <summary>
        /// Turns a script made by ObjectContext.CreateDatabaseScript into statements.
        /// </summary>
        void ProcessSQLScript(string script, string databaseName);

        bool CreateDatabasePreSteps(DatabaseConnection connection);

        void CreateDB(DatabaseConnection connection, string charset = "utf8");

        bool CreateDatabasePostSteps(DatabaseConnection connection);

        bool DeleteDatabasePreSteps(DatabaseConnection connection);

        void BeforeDeleteDB(DatabaseConnection connection);

        void DeleteDB(DatabaseConnection connection);

        bool DeleteDatabasePostSteps(DatabaseConnection connection);

        void AddTable(string table, params PrimaryKeyDefinition[] keys);

        void AddColumn(string table, string column, Type type, int? length = null, bool nullable = true, object defaultValue = null);

        /// <summary>
        /// Renames a column and changes its type, keeping its values.
        /// </summary>
        void ChangeColumn(string table, string oldName, string newName, Type type, int? length = null, bool nullable = true, object defaultValue = null);

        void DeleteColumn(string table, string column);

        void AddForeignKey(string table, string name, string column, string referencedTable, string referencedColumn, ForeignKeyUpdateType onUpdate, ForeignKeyUpdateType onDelete);

        void DeleteForeignKey(string table, string name);

        void Select(string table, params string[] columns);

        void Select(string table, string[] columns, DBFilterBase where);

        void Update(string table, string[] columns, object[] values, DBFilterBase where);

        void Delete(string table, DBFilterBase where);
    }
}
