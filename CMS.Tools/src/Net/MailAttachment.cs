using System.IO;
using System.Net.Mail;

namespace CMS.Tools.Net
{
    /// <summary>
    /// A mail attachment made from a file or from bytes in memory.
    /// </summary>
    public class MailAttachment : Attachment
    {
        public MailAttachment(string fileName)
            : base(fileName)
        {
        }

        public MailAttachment(byte[] content, string name)
            : base(new MemoryStream(content), name)
        {
        }
    }
}
