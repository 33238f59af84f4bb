namespace CMS.DB
{
    /// <summary>
    /// The kinds of database the suite can work on; the key of <see cref="DBFactory"/>.
    /// </summary>
    public enum DatabaseType
    {
        /// <summary>
        /// A SQLite file; <see cref="DatabaseConnection.Database"/> is the file's path.
        /// </summary>
        SQLite
    }
}
