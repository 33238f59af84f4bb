/*
 * Flat record of one project for the report engine, with its identity, address, contract amounts,
 * dates and the names of its set-ups. Only ID, AwardDate and ContractualStartDate are typed. The
 * other dates and all amounts are text, so the two filter dates are the only ones that can be
 * compared as dates.
 */
using System;

namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A project with its addresses, amounts and dates; the award and contractual start date are
    /// the project filter's.
    /// </summary>
    public class Project : IProjectFilterable
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public string ProjectNumber { get; set; }

        public string SolicitationNumber { get; set; }

        public string CostAccount { get; set; }

        public string Description { get; set; }

        public string Street { get; set; }

        public string Zip { get; set; }

        public string Town { get; set; }

        public string Country { get; set; }

        public string Region { get; set; }

        public string Phone { get; set; }

        public string Fax { get; set; }

        public string Status { get; set; }

        public string ProjectManager { get; set; }

        public string Contract { get; set; }

        public string Amount { get; set; }

        public string ModificationsAmount { get; set; }

        /// <summary>
        /// Held independently of Amount and ModificationsAmount; this class does not add them up.
        /// </summary>
        public string TotalAmount { get; set; }

        public string PercentComplete { get; set; }

        /// <summary>
        /// Nullable so a project not yet awarded carries no date instead of a default value.
        /// </summary>
        public DateTime? AwardDate { get; set; }

        public DateTime? ContractualStartDate { get; set; }

        /// <summary>
        /// Unlike the start date, this end date is text, so it takes no part in date filtering
        /// here.
        /// </summary>
        public string ContractualEndDate { get; set; }

        public string ActualStartDate { get; set; }

        public string ActualEndDate { get; set; }

        public string TotalEndDate { get; set; }

        public string Companies { get; set; }

        /// <summary>
        /// The project's names of the WBS, the locations and the drawing options.
        /// </summary>
        public string WBSName { get; set; }

        public string LocationName { get; set; }

        public string DesignPhasesName { get; set; }

        public string DesignStatesName { get; set; }

        public string DrawingKindsName { get; set; }

        public string DrawingTypesName { get; set; }

        public string DrawingCustomAttributesName { get; set; }
    }
}
