using System;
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

        public virtual MeetingItemBase Item { get; set; }

        /// <summary>
        /// The date of the earlier meeting.
        /// </summary>
        public DateTime? Date { get; set; }

        public string Description { get; set; }

        public string InitiatedBy { get; set; }
    }
}
