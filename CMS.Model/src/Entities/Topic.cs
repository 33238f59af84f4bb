/*
 * A meeting topic whose Name and Sort go through the base class's Set, with the meeting items
 * under it in a set that the constructor starts empty.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A topic of a meeting.
    /// </summary>
    public class Topic : NotifyingEntity
    {
        private string name;
        private int sort;

        public Topic()
        {
            Items = new HashSet<MeetingItemBase>();
        }

        public int ID { get; set; }

        public virtual Meeting Meeting { get; set; }

        public string Name
        {
            get => name;
            set => Set(ref name, value);
        }

        public int Sort
        {
            get => sort;
            set => Set(ref sort, value);
        }

        public virtual ICollection<MeetingItemBase> Items { get; set; }

        /// <summary>
        /// Computed and not stored: Sort 3 and Name "Safety" give "3 Safety".
        /// </summary>
        [NotMapped]
        public string FullName => Sort + " " + Name;
    }
}
