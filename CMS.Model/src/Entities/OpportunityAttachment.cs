using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A file attached to a opportunity.
    /// </summary>
    [Table("opportunity_attachments")]
    public class OpportunityAttachment : FileAttachment
    {

    }
}
