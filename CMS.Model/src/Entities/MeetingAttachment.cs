using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A file attached to a meeting.
    /// </summary>
    [Table("meeting_attachments")]
    public class MeetingAttachment : FileAttachment
    {

    }
}
