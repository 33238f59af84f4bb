namespace CMS.Model
{
    /// <summary>
    /// A discipline of deficiencies.
    /// </summary>
    public class DeficiencyType : OptionBase
    {

    }
}
