namespace CMS.Model
{
    /// <summary>
    /// A kind of tender of opportunities.
    /// </summary>
    public class TenderType : OptionBase
    {

    }
}
