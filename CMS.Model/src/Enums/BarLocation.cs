namespace CMS.Model
{
    /// <summary>
    /// Where the project bar is shown.
    /// </summary>
    public enum BarLocation
    {
        Top
    }
}
