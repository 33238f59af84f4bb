namespace CMS.Model
{
    /// <summary>
    /// The service that resolves paths; the programs register <see cref="DefaultPathResolver"/>.
    /// </summary>
    public interface IPathResolver
    {
    }
}
