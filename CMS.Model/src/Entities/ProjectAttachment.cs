using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A file attached to a project.
    /// </summary>
    [Table("project_attachments")]
    public class ProjectAttachment : FileAttachment
    {

    }
}
