namespace CMS.Model
{
    /// <summary>
    /// An address of an e-mail list.
    /// </summary>
    public class EmailListItem
    {
        public int ID { get; set; }

        public virtual EmailList List { get; set; }

        public string Name { get; set; }

        public string EmailAddress { get; set; }

        /// <summary>
        /// Copies the values into a new item that belongs to no project yet.
        /// </summary>
        public EmailListItem Clone()
        {
            return new EmailListItem
            {
                Name = Name,
                EmailAddress = EmailAddress
            };
        }
    }
}
