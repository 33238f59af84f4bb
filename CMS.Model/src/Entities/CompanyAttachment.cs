using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A file attached to a company.
    /// </summary>
    [Table("company_attachments")]
    public class CompanyAttachment : FileAttachment
    {

    }
}
