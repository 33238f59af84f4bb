using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A file attached to a certificate.
    /// </summary>
    [Table("company_certificateattachments")]
    public class CertificateAttachment : FileAttachment
    {

    }
}
