namespace CMS.Model
{
    /// <summary>
    /// The themes of the user interface.
    /// </summary>
    public enum Themes
    {
        Aero,
        Dark,
        Light,
        Metro
    }
}
