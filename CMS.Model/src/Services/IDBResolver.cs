namespace CMS.Model
{
    /// <summary>
    /// The service that resolves the database; the programs register <see cref="DefaultDBResolver"/>.
    /// </summary>
    public interface IDBResolver
    {
    }
}
