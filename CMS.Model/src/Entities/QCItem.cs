using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A check of a quality control list; the views follow its result.
    /// </summary>
    [Table("qc_items")]
    public class QCItem : NotifyingEntity
    {
        private bool checkOK;

        public QCItem()
        {
            Photos = new HashSet<Photo>();
        }

        public int ID { get; set; }

        public virtual QCList QCList { get; set; }

        public virtual WBSItem WBSItem { get; set; }

        public string Location { get; set; }

        public string Category { get; set; }

        public string Check { get; set; }

        public bool CheckOK
        {
            get => checkOK;
            set => Set(ref checkOK, value);
        }

        public string Comments { get; set; }

        /// <summary>
        /// The photos taken of the check (table qc_item_photos).
        /// </summary>
        public virtual ICollection<Photo> Photos { get; set; }

        public DateTime? CreatedOn { get; set; }

        public DateTime? ModifiedOn { get; set; }
    }
}
