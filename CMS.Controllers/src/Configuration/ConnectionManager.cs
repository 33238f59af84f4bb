using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.IO;
using CMS.DB;
using CMS.Log;
using CMS.Log.Providers;
using CMS.Tools.General;
using CMS.Model;
using CMS.ResX;
using Environment = System.Environment;
using Math = System.Math;

namespace CMS.Controllers.Configuration
{
    /// <summary>
    /// Contains the connection manages using ADO.net
    /// </summary>
    public class ConnectionManager
    {
        /// <summary>
        /// the database connection
        /// </summary>
        private readonly DatabaseConnection connection;

        /// <summary>
        /// the factory used to create the connection to the database
        /// </summary>
        private readonly DbProviderFactory factory;

        /// <summary>
        /// Contains the configuration for the selected database type
        /// </summary>
        private readonly IDBConfig dbConfig;

        /// <summary>
        /// Occurs when a message was passed on during the processing
        /// </summary>
        public event EventHandler<MessageEventArgs> Message;

        /// <summary>
        /// Occurs when an error has occurred in the processing
        /// </summary>
        public event EventHandler<Tools.General.ErrorEventArgs> Error;

        /// <summary>
        /// Occurs when the <see cref="Progress" /> has changed
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        /// Initializes a new instance of the class
        /// </summary>
        /// <param name="connection">the database connection</param>
        public ConnectionManager(DatabaseConnection connection)
        {
            // With a null connection the manager stays without config and factory, so only the
            // getters below, which tolerate null, stay usable.
            if (connection == null) return;
            dbConfig = DBFactory.Instance.GetConfig(connection.DatabaseType);
            // An unknown database type leaves the factory null, and the methods that create
            // connections or commands then fail.
            if (dbConfig != null) factory = dbConfig.GetFactory();
            this.connection = connection;
        }

        /// <summary>
        /// Unregisters all events
        /// </summary>
        public void UnregisterEvents()
        {
            Message = null;
            Error = null;
            Progress = null;
        }

        /// <summary>
        /// Unregisters the progress event.
        /// </summary>
        public void UnregisterProgressEvent()
        {
            Progress = null;
        }

        /// <summary>
        /// Gets an entity to work within
        /// </summary>
        public CMSContext GetCMSContext()
        {
            var conn = factory.CreateConnection();
            conn.ConnectionString = dbConfig.GetConnectionString(connection, true, true);
            // The context gets true as its second argument, so it owns the created connection and
            // disposes it with itself.
            var dbContext = new CMSContext(conn, true);

            // Every SQL statement Entity Framework runs is written to the log at debug level.
            dbContext.Database.Log = msg => LogBook.Instance.Add(msg, LogDetail.Debug);
            return dbContext;
        }

        /// <summary>
        /// Gets the name of the server
        /// </summary>
        public string GetServer()
        {
            return connection?.Server;
        }

        /// <summary>
        /// Gets the port.
        /// </summary>
        public int GetPort()
        {
            // Without a connection the port falls back to 3306.
            return connection?.Port ?? 3306;
        }

        /// <summary>
        /// Gets the name of the user
        /// </summary>
        public string GetUser()
        {
            return connection?.User;
        }

        /// <summary>
        /// Gets the password
        /// </summary>
        public string GetPassword()
        {
            return connection?.Password;
        }

        /// <summary>
        /// Gets the name of the database.
        /// </summary>
        public string GetDatabase()
        {
            return connection?.Database;
        }

        /// <summary>
        /// Gets a value indicating whether to use file server
        /// </summary>
        public bool UseFileServer => connection?.UseFileServer ?? false;

        /// <summary>
        /// Gets a value indicating whether to use SMTP server
        /// </summary>
        public bool UseSMTPServer => connection?.UseSMTPServer ?? false;

        /// <summary>
        /// Gets an opened connection to the object configured by the database connection
        /// </summary>
        public DbConnection GetOpenConnection()
        {
            return GetOpenConnection(true);
        }

        /// <summary>
        /// Gets an opened connection to the object configured by the database connection
        /// </summary>
        /// <param name="includeDB">indication to include the database in the connectionstring</param>
        /// <param name="usePooling">if pooling is required for the connection</param>
        public DbConnection GetOpenConnection(bool includeDB, bool usePooling = true)
        {
            try
            {
                var connectionString = dbConfig.GetConnectionString(connection, includeDB, usePooling);

                var conn = factory.CreateConnection();
                conn.ConnectionString = connectionString;

                // A new connection is normally closed; the check only avoids opening one twice.
                if (conn.State == ConnectionState.Closed) conn.Open();

                return conn;
            }
            catch (Exception ex)
            {
                // Errors are reported through Error and turn into a null result, so callers must
                // check for null.
                OnError(ex);
                return null;
            }
        }

        /// <summary>
        /// Processes a file
        /// </summary>
        /// <param name="fileName">the filename to process</param>
        public bool ProcessFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                OnError(new FileNotFoundException(string.Format(CMS.ResX.CMS.FileNotFound, fileName)));
                return false;
            }

            var sql = File.ReadAllText(fileName);
            return ProcessSQL(sql);
        }

        /// <summary>
        /// Processes the SQL command
        /// </summary>
        public bool ProcessSQL(string sql, bool replaceDB)
        {
            if (string.IsNullOrWhiteSpace(sql)) return true;

            // With replaceDB the SQL is a format string where {0} becomes the database name;
            // literal braces in it must be doubled or Format throws.
            return !replaceDB ? ProcessSQL(sql) : ProcessSQL(string.Format(sql, GetDatabase()));
        }

        /// <summary>
        /// Processes the SQL command <br/>
        /// sql jobs can be ; seperated
        /// </summary>
        public bool ProcessSQL(string sql)
        {
            if (string.IsNullOrWhiteSpace(sql)) return true;

            // The connection string leaves out the database, so scripts can create or select the
            // database themselves.
            using var conn = GetOpenConnection(false);
            if (conn == null) return false;

            // Splitting on every semicolon also splits semicolons inside string literals or
            // procedure bodies.
            var statements = sql.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

            OnProgress(0.0);

            // Only several statements run in a transaction; a single statement runs on its own and
            // reports no further progress.
            if (statements.Length > 1)
            {
                using var transaction = conn.BeginTransaction();

                for (var i = 0; i < statements.Length; i++)
                {
                    var success = ProcessStatement(conn, statements[i], transaction);
                    if (!success)
                    {
                        // One failing statement rolls back all earlier ones in the script.
                        transaction.Rollback();
                        return false;
                    }

                    // Progress is raised only when the percentage is a whole number, e.g. 4
                    // statements give 0, 25, 50, 75; 100 is never raised.
                    if (Math.Abs(Math.Round(i * 100.0 / statements.Length) % 1) < double.Epsilon) OnProgress(Math.Round(i * 100.0 / statements.Length));
                }

                transaction.Commit();
            }
            else if (statements.Length == 1) return ProcessStatement(conn, statements[0]);

            return true;
        }

        /// <summary>
        /// Processes the statement
        /// </summary>
        /// <param name="conn">the connection to use</param>
        /// <param name="statement">the statement</param>
        /// <param name="transaction">optional transaction</param>
        private bool ProcessStatement(DbConnection conn, string statement, DbTransaction transaction = null)
        {
            // Leading "--" comment lines are removed, so a piece made only of comments is skipped.
            statement = statement?.TrimStart();
            while (statement != null && statement.StartsWith("--", StringComparison.Ordinal))
            {
                var end = statement.IndexOf('\n');
                statement = end < 0 ? string.Empty : statement.Substring(end + 1).TrimStart();
            }

            if (!string.IsNullOrWhiteSpace(statement) && !statement.StartsWith("--", StringComparison.Ordinal))
            {
                statement = statement.Trim();

                try
                {
                    using var command = GetCommand(conn, statement);
                    if (transaction != null) command.Transaction = transaction;
                    command?.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // Errors whose message starts with "duplicate" are ignored, so objects that
                    // already exist do not stop the script.
                    if (!ex.Message.ToLower().StartsWith("duplicate", StringComparison.Ordinal))
                    {
                        OnError(new DataException(ex.Message + Environment.NewLine + "SQL: " + statement));
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <param name="connection">the connection.</param>
        /// <param name="sql">the SQL statement (sp).</param>
        /// <returns>the database command for the statement</returns>
        public DbCommand GetCommand(DbConnection connection, string sql)
        {
            var command = factory.CreateCommand();

            // The factory may return null, and the caller then gets null back.
            if (command != null)
            {
                command.CommandText = sql;
                command.Connection = connection;
            }

            return command;
        }

        /// <summary>
        /// Checks if the database exists.
        /// </summary>
        public bool CheckIfDBExists()
        {
            // The database counts as existing when a non-pooled connection that includes it can be
            // opened.
            using var cmd = GetOpenConnection(true, false);
            return cmd != null;
        }

        /// <summary>
        /// Gets the command for the statement as it is.
        /// </summary>
        /// <param name="sql">the command</param>
        public DbCommand GetCommand(string sql)
        {
            return GetCommand(sql, false);
        }

        /// <summary>
        /// Gets the command
        /// </summary>
        /// <param name="sql">the command</param>
        /// <param name="replaceDB">indicator to replace the DB in the statement before executing</param>
        public DbCommand GetCommand(string sql, bool replaceDB)
        {
            if (replaceDB) sql = string.Format(sql, GetDatabase());

            // Create command on the configured DB
            var conn = GetOpenConnection();
            // The opened connection is not disposed here; it stays with the command, and a failed
            // open gives null and an exception on this line.
            var comm = conn.CreateCommand();
            comm.CommandText = sql;

            return comm;
        }

        /// <summary>
        /// Raises the <see cref="Progress" /> event
        /// </summary>
        /// <param name="progress">the progress</param>
        protected void OnProgress(double progress)
        {
            Progress?.Invoke(this, new ProgressEventArgs(progress));
        }
        
        /// <summary>
        /// Raises the Message event
        /// </summary>
        /// <param name="message">message</param>
        protected void OnMessage(string message)
        {
            LogBook.Instance.Add(message, LogDetail.Debug);
            Message?.Invoke(this, new MessageEventArgs(message));
        }

        /// <summary>
        /// Raises the Error event
        /// </summary>
        /// <param name="ex">the exception</param>
        protected void OnError(Exception ex)
        {
            LogBook.Instance.Add(new ExceptionLogProvider(ex));
            Error?.Invoke(this, Tools.General.ErrorEventArgs.Exception(ex));
        }
    }
}
