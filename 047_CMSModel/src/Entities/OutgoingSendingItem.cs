namespace CMS.Model
{
    /// <summary>
    /// Drawings sent by the company.
    /// </summary>
    public class OutgoingSendingItem : SendingItem
    {
        public string ResponseReceivedBy { get; set; }
    }
}
