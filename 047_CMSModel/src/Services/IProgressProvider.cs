namespace CMS.Model
{
    /// <summary>
    /// The service that shows progress; the programs register <see cref="ProgressProvider"/>.
    /// </summary>
    public interface IProgressProvider
    {
    }
}
