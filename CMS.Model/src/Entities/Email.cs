/*
 * Entity for an e-mail sent from a project. It has no DbSet, so it enters the model only through
 * the context's OtherEntities list. The recipient addresses are each kept in a single string, and
 * the attachments start as an empty collection.
 */
using System;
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

        public string CCAddresses { get; set; }

        public string BCCAddresses { get; set; }

        public string FromAddress { get; set; }

        public string FromName { get; set; }

        /// <summary>
        /// Sent is not nullable, so an e-mail that is never given a time is saved with
        /// DateTime.MinValue.
        /// </summary>
        public DateTime Sent { get; set; }

        /// <summary>
        /// The user who sent it.
        /// </summary>
        public virtual User User { get; set; }

        public virtual ICollection<EmailAttachment> Attachments { get; set; }
    }
}
