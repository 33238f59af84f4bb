namespace CMS.Model
{
    /// <summary>
    /// A kind of contract of opportunities.
    /// </summary>
    public class ContractType : OptionBase
    {

    }
}
