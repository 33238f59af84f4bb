using System;

namespace CMS.Controllers.DTO
{
    /// <summary>
    /// A check of the QC web service (api/QCItems) for a trade and a phase.
    /// </summary>
    public class QCItemDTO : IComparable<QCItemDTO>
    {
        public Guid ID { get; set; }
        public Guid TradeID { get; set; }
        public Guid PhaseID { get; set; }
        public string Check { get; set; }

        /// <summary>By check</summary>
        public int CompareTo(QCItemDTO other) => string.Compare(Check, other?.Check, StringComparison.CurrentCulture);
    }
}
