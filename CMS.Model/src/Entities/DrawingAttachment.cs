using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A file attached to a drawing.
    /// </summary>
    [Table("drawings_attachments")]
    public class DrawingAttachment : FileAttachment
    {

    }
}
