/*
 * Entity for a bid the company pursues, from the day it is identified through submission and
 * award. Through the context, its building types are a many-to-many link with no inverse
 * navigation. Its items, contact people and attachments are collections that start empty. Client
 * and AwardedCompany are plain strings, not links to Company.
 */
using System;
using System.Collections.Generic;

namespace CMS.Model
{
    /// <summary>
    /// An opportunity of the acquisition: a project the company bids for.
    /// </summary>
    public class Opportunity
    {
        public Opportunity()
        {
            BuildingTypes = new HashSet<BuildingType>();
            Items = new HashSet<OpportunityItem>();
            ContractingPointsOfContact = new HashSet<OpportunityContractingPointOfContact>();
            TechnicalPointsOfContact = new HashSet<OpportunityTechnicalPointOfContact>();
            Attachments = new HashSet<OpportunityAttachment>();
        }

        public int ID { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Client { get; set; }

        public string Street { get; set; }

        public string Zip { get; set; }

        public string Town { get; set; }

        public virtual Country Country { get; set; }

        public virtual Region Region { get; set; }

        public string ProjectNumber { get; set; }

        public string SolicitationNumber { get; set; }

        public string CalculationNumber { get; set; }

        public virtual ContractType ContractType { get; set; }

        public virtual TenderType TenderType { get; set; }

        public virtual OpportunityStatus Status { get; set; }

        public virtual ICollection<BuildingType> BuildingTypes { get; set; }

        /// <summary>
        /// DateIdentified, RequestForProposal, SubmissionDate, ProjectStart and AwardDate are not
        /// nullable. Any of them left unset is saved as DateTime.MinValue.
        /// </summary>
        public DateTime DateIdentified { get; set; }

        public virtual Employee IdentifiedBy { get; set; }

        public virtual Employee ProjectManager { get; set; }

        /// <summary>
        /// Chance is a plain int, and this class enforces no range on it.
        /// </summary>
        public int Chance { get; set; }

        public DateTime RequestForProposal { get; set; }

        public DateTime SubmissionDate { get; set; }

        /// <summary>
        /// The submission time is kept apart from SubmissionDate and may be null when no time is
        /// known.
        /// </summary>
        public DateTime? SubmissionTime { get; set; }

        public DateTime? BidValidity { get; set; }

        public DateTime ProjectStart { get; set; }

        /// <summary>
        /// Estimate and Offer are nullable, while AwardedAmount below is not, so an opportunity
        /// with no award yet holds 0 there.
        /// </summary>
        public int? Estimate { get; set; }

        public int? Offer { get; set; }

        public DateTime AwardDate { get; set; }

        public int AwardedAmount { get; set; }

        public string AwardedCompany { get; set; }

        /// <summary>
        /// Converted and InArchive are independent flags, and nothing here ties either one to
        /// Status.
        /// </summary>
        public bool Converted { get; set; }

        public bool InArchive { get; set; }

        public virtual ICollection<OpportunityItem> Items { get; set; }

        public virtual ICollection<OpportunityContractingPointOfContact> ContractingPointsOfContact { get; set; }

        public virtual ICollection<OpportunityTechnicalPointOfContact> TechnicalPointsOfContact { get; set; }

        public virtual ICollection<OpportunityAttachment> Attachments { get; set; }
    }
}
