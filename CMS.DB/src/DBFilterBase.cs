namespace CMS.DB
{
    /// <summary>
    /// A condition of a WHERE clause written by an <see cref="ISQLHelper"/>.
    /// </summary>
    public abstract class DBFilterBase
    {
        /// <summary>
        /// Writes the condition in SQLite's dialect.
        /// </summary>
        internal abstract string ToSQL();
    }
}
