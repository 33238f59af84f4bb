using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A file attached to a deficiency.
    /// </summary>
    [Table("deficiency_attachments")]
    public class DeficiencyAttachment : FileAttachment
    {

    }
}
