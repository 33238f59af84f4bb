using System;

namespace CMS.Controllers.DTO
{
    /// <summary>
    /// A phase of the QC web service (api/QCPhases); its ID is the GUID of the local QCPhase.
    /// </summary>
    public class QCPhaseDTO : IComparable<QCPhaseDTO>
    {
        public Guid ID { get; set; }
        public string Name { get; set; }

        /// <summary>By name</summary>
        public int CompareTo(QCPhaseDTO other) => string.Compare(Name, other?.Name, StringComparison.CurrentCulture);
    }
}
