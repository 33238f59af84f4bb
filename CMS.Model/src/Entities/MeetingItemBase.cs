/*
 * Entity for an item of a meeting topic, stored in meeting_items. Through the context, its
 * responsible employees and its photos are many-to-many links with join tables, and its WBS item
 * is stored in the wbs_id column. The due date, done flag and done date drive the computed
 * DueInDays value, which is not a column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// An item of a meeting; a <see cref="MeetingTodoItem"/> is one with a deadline.
    /// </summary>
    [Table("meeting_items")]
    public class MeetingItemBase : NotifyingEntity
    {
        private bool runningPoint;
        private Employee initiatedBy;

        public MeetingItemBase()
        {
            Responsibles = new HashSet<Employee>();
            Photos = new HashSet<Photo>();
        }

        public int ID { get; set; }

        public int TopicID { get; set; }

        public virtual Topic Topic { get; set; }

        /// <summary>
        /// Structure is a plain int with no range enforced here.
        /// </summary>
        public int Structure { get; set; }

        public string Headline { get; set; }

        public string Description { get; set; }

        public DateTime? Date { get; set; }

        public virtual Employee InitiatedBy
        {
            get => initiatedBy;
            set => Set(ref initiatedBy, value);
        }

        public virtual ICollection<Employee> Responsibles { get; set; }

        public virtual WBSItem WBSItem { get; set; }

        public virtual ICollection<Photo> Photos { get; set; }

        public bool RunningPoint
        {
            get => runningPoint;
            set => Set(ref runningPoint, value);
        }

        public DateTime TodoUntil { get; set; }

        /// <summary>
        /// Once IsDone is true, DueInDays is null whatever the deadline is. Otherwise it counts
        /// whole days between dates, with the time of day ignored. For example, a deadline three
        /// days from today gives 3, and one yesterday gives −1.
        /// </summary>
        public bool IsDone { get; set; }

        public DateTime? DoneOn { get; set; }

        /// <summary>
        /// The days until the item is due, negative when overdue.
        /// </summary>
        [NotMapped]
        public int? DueInDays => IsDone ? (int?)null : (TodoUntil.Date - DateTime.Today).Days;
    }
}
