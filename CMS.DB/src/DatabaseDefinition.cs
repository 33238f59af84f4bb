namespace CMS.DB
{
    /// <summary>
    /// Describes one supported <see cref="DB.DatabaseType"/> for the connection dialogs.
    /// </summary>
    public class DatabaseDefinition
    {
        public DatabaseType DatabaseType { get; set; }

        /// <summary>
        /// Gets or sets whether the database is a file (a path is asked for) rather than a server
        /// (server, port, user and password are asked for).
        /// </summary>
        public bool IsFileDB { get; set; }
    }
}
