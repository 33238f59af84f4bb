namespace CMS2.ViewModels
{
    /// <summary>
    /// Represents status of import process.
    /// </summary>
    public enum ImportStatus
    {
        /// <summary>
        /// Listed first, so it is the enum's default value.
        /// </summary>
        Pending,
        Working,
        Canceled,
        Done
    }
}
