namespace CMS.DB
{
    /// <summary>
    /// Whether a field of a connection must be filled.
    /// </summary>
    public enum Necessity
    {
        Required
    }
}
