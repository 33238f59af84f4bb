namespace CMS.Model
{
    /// <summary>
    /// A language.
    /// </summary>
    public class Language : OptionBase
    {

    }
}
