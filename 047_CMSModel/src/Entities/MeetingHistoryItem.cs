using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A past state of an item of a meeting.
    /// </summary>
    [Table("meeting_item_history")]
    public class MeetingHistoryItem
    {
        public int ID { get; set; }

        public MeetingItemBase Item { get; set; }

        public string InitiatedBy { get; set; }
    }
}
