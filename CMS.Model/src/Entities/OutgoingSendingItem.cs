namespace CMS.Model
{
    /// <summary>
    /// Drawings sent by the company.
    /// </summary>
    public class OutgoingSendingItem : SendingItem
    {
        private string responseReceivedBy;

        public string ResponseReceivedBy
        {
            get => responseReceivedBy;
            set => Set(ref responseReceivedBy, value);
        }
    }
}
