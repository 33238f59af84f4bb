namespace CMS.Controllers
{
    /// <summary>
    /// Version history change type
    /// </summary>
    public enum ChangeType
    {
        /// <summary>
        /// Kinds of entry in the version history.
        /// </summary>
        Bug,
        Feature,
        Enhancement,
        Info
    }
}
