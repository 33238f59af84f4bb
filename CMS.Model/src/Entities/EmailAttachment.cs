using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A file sent with an e-mail.
    /// </summary>
    [Table("email_attachments")]
    public class EmailAttachment
    {
        public int ID { get; set; }

        public string FileName { get; set; }

        public Guid? GUID { get; set; }

        public double? CRC { get; set; }
    }
}
