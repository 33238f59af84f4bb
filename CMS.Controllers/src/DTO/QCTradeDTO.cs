using System;

namespace CMS.Controllers.DTO
{
    /// <summary>
    /// A trade of the QC web service (api/QCTrades); its ID is the GUID of the local QCTrade.
    /// </summary>
    public class QCTradeDTO : IComparable<QCTradeDTO>
    {
        public Guid ID { get; set; }
        public string Name { get; set; }

        /// <summary>By name</summary>
        public int CompareTo(QCTradeDTO other) => string.Compare(Name, other?.Name, StringComparison.CurrentCulture);
    }
}
