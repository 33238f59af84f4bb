/*
 * Holds the parts of one e-mail: sender, reply address, recipients, subject, body, priority,
 * delivery notification options and attachments. It checks nothing and sends nothing, and every
 * reference property, the arrays and Attachments included, stays null until set.
 */
using System.Collections.ObjectModel;
using System.Net.Mail;

namespace CMS.Tools.Net
{
    /// <summary>
    /// Everything an e-mail to send consists of.
    /// </summary>
    public class EmailConfig
    {
        public string From { get; set; }

        public string FromName { get; set; }

        public string ReplyAddress { get; set; }

        public string[] To { get; set; }

        public string[] CC { get; set; }

        public string[] BCC { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public bool BodyIsHTML { get; set; }

        public MailPriority Priority { get; set; }

        public DeliveryNotificationOptions Options { get; set; }

        public ObservableCollection<MailAttachment> Attachments { get; set; }
    }
}
