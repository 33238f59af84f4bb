namespace CMS.Model
{
    /// <summary>
    /// A country.
    /// </summary>
    public class Country : OptionBase
    {

    }
}
