namespace CMS.Model
{
    /// <summary>
    /// A status of opportunities.
    /// </summary>
    public class OpportunityStatus : OptionBase
    {

    }
}
