namespace CMS.Model
{
    /// <summary>
    /// The paths of <see cref="Globals"/>.
    /// </summary>
    public class DefaultPathResolver : IPathResolver
    {
    }
}
