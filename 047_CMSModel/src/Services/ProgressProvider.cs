namespace CMS.Model
{
    /// <summary>
    /// The progress of the program.
    /// </summary>
    public class ProgressProvider : IProgressProvider
    {
    }
}
