using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A file attached to a employee certificate.
    /// </summary>
    [Table("employee_certificateattachments")]
    public class EmployeeCertificateAttachment : FileAttachment
    {

    }
}
