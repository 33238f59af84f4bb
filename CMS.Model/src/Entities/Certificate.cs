/*
 * Company certificate entity stored in company_certificates. It links to its company and holds its
 * attachments, and the collection starts empty so new attachments can be added without a null
 * check.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A certificate of a company.
    /// </summary>
    [Table("company_certificates")]
    public class Certificate
    {
        public Certificate()
        {
            Attachments = new HashSet<CertificateAttachment>();
        }

        public int ID { get; set; }

        public virtual Company Company { get; set; }

        public virtual ICollection<CertificateAttachment> Attachments { get; set; }
    }
}
