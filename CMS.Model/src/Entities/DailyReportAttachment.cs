using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A file attached to a daily report.
    /// </summary>
    [Table("dailyreport_attachments")]
    public class DailyReportAttachment : FileAttachment
    {

    }
}
