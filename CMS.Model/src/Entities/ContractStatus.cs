namespace CMS.Model
{
    /// <summary>
    /// A status of contracts.
    /// </summary>
    public class ContractStatus : OptionBase
    {

    }
}
