using System.Collections.Generic;

namespace CMS.Model
{
    /// <summary>
    /// An e-mail sent from a project.
    /// </summary>
    public class Email
    {
        public Email()
        {
            Attachments = new HashSet<EmailAttachment>();
        }

        public int ID { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public string ToAddresses { get; set; }

        public ICollection<EmailAttachment> Attachments { get; set; }
    }
}
