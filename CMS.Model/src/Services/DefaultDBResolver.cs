namespace CMS.Model
{
    /// <summary>
    /// The database of the current connection.
    /// </summary>
    public class DefaultDBResolver : IDBResolver
    {
    }
}
