namespace CMS.Model
{
    /// <summary>
    /// The profiles the first roles of a new database are made from.
    /// </summary>
    public enum ProfileType
    {
        Administrator,
        SiteManager
    }
}
