/*
 * Holds one opportunity as a flat record for the report engine. Apart from the two nullable
 * DateTime filter dates and the Converted flag, every value is plain text: dates, times, amounts
 * and chance. So no arithmetic or date comparison can be done on them through this class. Items
 * carries the opportunity's dated entries as a nested list.
 */
using System;
using System.Collections.Generic;

namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// An opportunity with its data and dates; the award and submission date are the opportunity
    /// filter's.
    /// </summary>
    public class Opportunity : IOpportunityFilterable
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Client { get; set; }

        public string Street { get; set; }

        public string Zip { get; set; }

        public string Town { get; set; }

        public string Country { get; set; }

        public string Region { get; set; }

        public string ProjectNumber { get; set; }

        public string SolicitationNumber { get; set; }

        public string CalculationNumber { get; set; }

        public string ContractType { get; set; }

        public string TenderType { get; set; }

        public string Status { get; set; }

        public string BuildingTypes { get; set; }

        public string DateIdentified { get; set; }

        public string IdentifiedBy { get; set; }

        public string ProjectManager { get; set; }

        public string Chance { get; set; }

        public string RequestForProposal { get; set; }

        /// <summary>
        /// Nullable, so an opportunity with no submission date keeps null rather than a default
        /// date.
        /// </summary>
        public DateTime? SubmissionDate { get; set; }

        public string SubmissionTime { get; set; }

        public string BidValidity { get; set; }

        public string ProjectStart { get; set; }

        public string Estimate { get; set; }

        public string Offer { get; set; }

        public DateTime? AwardDate { get; set; }

        public string AwardedAmount { get; set; }

        public string AwardedCompany { get; set; }

        public bool Converted { get; set; }

        /// <summary>
        /// Nothing here creates the list; it stays null unless the code filling the record assigns
        /// one.
        /// </summary>
        public List<OpportunityDateItem> Items { get; set; }
    }
}
