using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A to-do item; one made from another module names it with <see cref="Module"/> and <see cref="ItemSourceID"/>.
    /// </summary>
    public class TodoItem
    {
        public int ID { get; set; }

        public string Description { get; set; }

        public virtual Employee Creator { get; set; }

        public virtual Employee Responsible { get; set; }

        public DateTime? DueDate { get; set; }

        public virtual TodoPriority Priority { get; set; }

        public virtual TodoStatus Status { get; set; }

        public bool IsFinished { get; set; }

        public bool IsNew { get; set; }

        /// <summary>
        /// The module the item comes from, a name of <see cref="ModuleType"/>.
        /// </summary>
        public string Module { get; set; }

        public int? ItemSourceID { get; set; }

        public int? ProjectID { get; set; }

        public string ProjectName { get; set; }

        /// <summary>
        /// The days until the item is due, negative when overdue.
        /// </summary>
        [NotMapped]
        public int? DueInDays => DueDate.HasValue ? (DueDate.Value.Date - DateTime.Today).Days : (int?)null;
    }
}
