using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A company-wide check of quality control; a new one waits for approval.
    /// </summary>
    [Table("qc_templates")]
    public class QCTemplate
    {
        public int ID { get; set; }

        public virtual QCPhase QCPhase { get; set; }

        public virtual QCTrade QCTrade { get; set; }

        public string Check { get; set; }

        public bool ApprovalPending { get; set; }

        public string ApprovedBy { get; set; }

        public DateTime? ApprovedOn { get; set; }

        public DateTime? CreatedOn { get; set; }

        public DateTime? ModifiedOn { get; set; }
    }
}
