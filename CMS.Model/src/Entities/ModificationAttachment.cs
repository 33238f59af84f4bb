using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A file attached to a modification.
    /// </summary>
    [Table("project_modification_attachments")]
    public class ModificationAttachment : FileAttachment
    {

    }
}
