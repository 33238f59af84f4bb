using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;

namespace CMS.DB
{
    /// <summary>
    /// Writes SQLite's dialect. SQLite's ALTER TABLE can add, rename and drop a column but can't
    /// change one or add a constraint to it: a changed column is copied into a new column (values
    /// kept), and a foreign key joins the definition of its column when that column is added in
    /// the same batch, else the column is copied into one that carries it.
    /// </summary>
    internal class SQLiteHelper : ISQLHelper
    {
        /// <summary>
        /// Each statement is a list of parts, texts and column definitions, joined when the SQL is
        /// read, so a foreign key can still be added to a column of a statement in the buffer.
        /// </summary>
        private readonly List<object[]> statements = new List<object[]>();

        private readonly List<PendingColumn> pendingColumns = new List<PendingColumn>();

        public string SQL => string.Concat(statements.Select(x => string.Concat(x) + ";" + Environment.NewLine));

        public void ClearSQL()
        {
            statements.Clear();
            pendingColumns.Clear();
        }

        public void AddToSQL(string sql)
        {
            statements.Add(new object[] { sql.Trim().TrimEnd(';') });
        }

        /// <summary>
        /// The script is SQLite's already (see SQLiteProviderServices); a file database has no name
        /// to select.
        /// </summary>
        public void ProcessSQLScript(string script, string databaseName)
        {
            AddToSQL(script);
        }

        public bool CreateDatabasePreSteps(DatabaseConnection connection) => true;

        /// <summary>
        /// The file is created when a connection without the database (see
        /// <see cref="IDBConfig.GetConnectionString"/>) opens to run the statement.
        /// </summary>
        public void CreateDB(DatabaseConnection connection, string charset = "utf8")
        {
            AddToSQL("PRAGMA encoding = " + Literal(charset.ToUpperInvariant().Replace("UTF", "UTF-")));
        }

        public bool CreateDatabasePostSteps(DatabaseConnection connection) => true;

        public bool DeleteDatabasePreSteps(DatabaseConnection connection) => true;

        public void BeforeDeleteDB(DatabaseConnection connection)
        {
        }

        /// <summary>
        /// No statement drops a file database, so the file is deleted at once, after the pooled
        /// connections that hold it open are closed.
        /// </summary>
        public void DeleteDB(DatabaseConnection connection)
        {
            SQLiteConnection.ClearAllPools();
            File.Delete(connection.Database);
        }

        public bool DeleteDatabasePostSteps(DatabaseConnection connection) => true;

        public void AddTable(string table, params PrimaryKeyDefinition[] keys)
        {
            var parts = new List<object> { "CREATE TABLE " + Quote(table) + " (" };
            if (keys.Length == 1 && keys[0].AutoIncrement)
            {
                // Only an INTEGER PRIMARY KEY is the row id that SQLite numbers itself.
                parts.Add(AddPending(table, keys[0].Name, keys[0].Name, "INTEGER PRIMARY KEY AUTOINCREMENT"));
            }
            else
            {
                foreach (var key in keys)
                {
                    parts.Add(AddPending(table, key.Name, key.Name, TypeName(key.Type, null) + " NOT NULL"));
                    parts.Add(", ");
                }
                parts.Add("PRIMARY KEY (" + string.Join(", ", keys.Select(x => Quote(x.Name))) + ")");
            }
            parts.Add(")");
            statements.Add(parts.ToArray());
        }

        public void AddColumn(string table, string column, Type type, int? length = null, bool nullable = true, object defaultValue = null)
        {
            var definition = TypeName(type, length) + (nullable ? "" : " NOT NULL") + (defaultValue == null ? "" : " DEFAULT " + Literal(defaultValue));
            statements.Add(new object[] { "ALTER TABLE " + Quote(table) + " ADD COLUMN ", AddPending(table, column, column, definition) });
        }

        /// <summary>
        /// The values are copied into a new column of the new type, the old column is dropped and
        /// the new one takes the new name. SQLite adds a NOT NULL column to a filled table only with
        /// a default, so without one the type's default value is taken.
        /// </summary>
        public void ChangeColumn(string table, string oldName, string newName, Type type, int? length = null, bool nullable = true, object defaultValue = null)
        {
            if (!nullable && defaultValue == null) defaultValue = type.IsValueType ? Activator.CreateInstance(type) : "";
            var definition = TypeName(type, length) + (nullable ? "" : " NOT NULL") + (defaultValue == null ? "" : " DEFAULT " + Literal(defaultValue));
            CopyColumn(table, oldName, newName, definition);
        }

        public void DeleteColumn(string table, string column)
        {
            statements.Add(new object[] { "ALTER TABLE " + Quote(table) + " DROP COLUMN " + Quote(column) });
        }

        /// <summary>
        /// The key joins its column's definition when the column was added in this batch;
        /// otherwise the column is copied into one that carries the key (declared int, as every key
        /// of the suite is).
        /// </summary>
        public void AddForeignKey(string table, string name, string column, string referencedTable, string referencedColumn, ForeignKeyUpdateType onUpdate, ForeignKeyUpdateType onDelete)
        {
            var pending = pendingColumns.LastOrDefault(x => x.Table == table && x.Column == column) ?? CopyColumn(table, column, column, "int");
            pending.ForeignKey = name;
            pending.References = "REFERENCES " + Quote(referencedTable) + " (" + Quote(referencedColumn) + ")" + Action(" ON UPDATE ", onUpdate) + Action(" ON DELETE ", onDelete);
        }

        /// <summary>
        /// SQLite can't drop a constraint of an existing table; only a key added in this batch can
        /// be taken back.
        /// </summary>
        public void DeleteForeignKey(string table, string name)
        {
            var pending = pendingColumns.LastOrDefault(x => x.Table == table && x.ForeignKey == name);
            if (pending == null) throw new NotSupportedException($"SQLite can't drop the foreign key {name} of the existing table {table}.");
            pending.ForeignKey = null;
            pending.References = null;
        }

        public void Select(string table, params string[] columns)
        {
            AddToSQL("SELECT " + string.Join(", ", columns.Select(Quote)) + " FROM " + Quote(table));
        }

        public void Select(string table, string[] columns, DBFilterBase where)
        {
            AddToSQL("SELECT " + string.Join(", ", columns.Select(Quote)) + " FROM " + Quote(table) + " WHERE " + where.ToSQL());
        }

        public void Update(string table, string[] columns, object[] values, DBFilterBase where)
        {
            AddToSQL("UPDATE " + Quote(table) + " SET " + string.Join(", ", columns.Select((x, i) => Quote(x) + " = " + Literal(values[i]))) + " WHERE " + where.ToSQL());
        }

        public void Delete(string table, DBFilterBase where)
        {
            AddToSQL("DELETE FROM " + Quote(table) + " WHERE " + where.ToSQL());
        }

        internal static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

        /// <summary>
        /// Writes a value as SQLite stores it through System.Data.SQLite: texts quoted, booleans as
        /// 1 or 0, dates as ISO 8601 text, enums by name.
        /// </summary>
        internal static string Literal(object value)
        {
            switch (value)
            {
                case null:
                    return "NULL";
                case bool b:
                    return b ? "1" : "0";
                case DateTime d:
                    return Literal(d.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture));
                case string _:
                case Enum _:
                    return "'" + value.ToString().Replace("'", "''") + "'";
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        private static string TypeName(Type type, int? length)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string)) return length.HasValue ? $"nvarchar({length})" : "ntext";
            if (type == typeof(long)) return "integer";
            if (type == typeof(bool)) return "bit";
            if (type == typeof(DateTime)) return "datetime";
            if (type == typeof(double) || type == typeof(float)) return "float";
            if (type == typeof(decimal)) return "decimal";
            if (type == typeof(Guid)) return "uniqueidentifier";
            if (type == typeof(byte[])) return "blob";
            return "int";
        }

        private static string Action(string clause, ForeignKeyUpdateType action)
        {
            switch (action)
            {
                case ForeignKeyUpdateType.Cascade:
                    return clause + "CASCADE";
                case ForeignKeyUpdateType.NoAction:
                    return clause + "NO ACTION";
                case ForeignKeyUpdateType.Restrict:
                    return clause + "RESTRICT";
                case ForeignKeyUpdateType.SetNull:
                    return clause + "SET NULL";
                default:
                    return "";
            }
        }

        private PendingColumn AddPending(string table, string column, string name, string definition)
        {
            var pending = new PendingColumn { Table = table, Column = column, Name = name, Definition = definition };
            pendingColumns.Add(pending);
            return pending;
        }

        /// <summary>
        /// Copies a column into a new one that takes its name; returns the new column's definition.
        /// </summary>
        private PendingColumn CopyColumn(string table, string oldName, string newName, string definition)
        {
            var copy = "__" + newName;
            var pending = AddPending(table, newName, copy, definition);
            statements.Add(new object[] { "ALTER TABLE " + Quote(table) + " ADD COLUMN ", pending });
            statements.Add(new object[] { "UPDATE " + Quote(table) + " SET " + Quote(copy) + " = " + Quote(oldName) });
            statements.Add(new object[] { "ALTER TABLE " + Quote(table) + " DROP COLUMN " + Quote(oldName) });
            statements.Add(new object[] { "ALTER TABLE " + Quote(table) + " RENAME COLUMN " + Quote(copy) + " TO " + Quote(newName) });
            return pending;
        }

        /// <summary>
        /// A column of a statement in the buffer: <see cref="Column"/> is the name it ends with,
        /// <see cref="Name"/> the one written.
        /// </summary>
        private class PendingColumn
        {
            public string Table;
            public string Column;
            public string Name;
            public string Definition;
            public string ForeignKey;
            public string References;

            public override string ToString()
            {
                return Quote(Name) + " " + Definition + (References == null ? "" : " CONSTRAINT " + Quote(ForeignKey) + " " + References);
            }
        }
    }
}
