/*
 * Maps a row of qc_lists to its project by ProjectID, with a phase, a trade, the name of the
 * checker and its items; the constructor starts the item set empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A quality control list of a project, for a phase and a trade.
    /// </summary>
    [Table("qc_lists")]
    public class QCList
    {
        public QCList()
        {
            QCItems = new HashSet<QCItem>();
        }

        public int ID { get; set; }

        public int ProjectID { get; set; }

        public string Name { get; set; }

        public virtual QCPhase QCPhase { get; set; }

        public virtual QCTrade QCTrade { get; set; }

        public bool IsMatrix { get; set; }

        public string CheckedBy { get; set; }

        public virtual ICollection<QCItem> QCItems { get; set; }

        /// <summary>
        /// Both timestamps are nullable and are set nowhere in this class.
        /// </summary>
        public DateTime? CreatedOn { get; set; }

        public DateTime? ModifiedOn { get; set; }
    }
}
