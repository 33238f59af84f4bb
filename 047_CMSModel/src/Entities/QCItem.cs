using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A check of a quality control list.
    /// </summary>
    [Table("qc_items")]
    public class QCItem
    {
        public int ID { get; set; }

        public QCList QCList { get; set; }

        public WBSItem WBSItem { get; set; }

        public string Location { get; set; }

        public string Category { get; set; }

        public string Check { get; set; }

        public bool CheckOK { get; set; }

        public string Comments { get; set; }

        public DateTime? CreatedOn { get; set; }

        public DateTime? ModifiedOn { get; set; }
    }
}
