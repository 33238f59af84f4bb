namespace CMS.Model
{
    /// <summary>
    /// Drawings received by the company.
    /// </summary>
    public class IncomingSendingItem : SendingItem
    {

    }
}
