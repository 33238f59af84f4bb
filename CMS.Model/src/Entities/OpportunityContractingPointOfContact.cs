namespace CMS.Model
{
    /// <summary>
    /// A contact for the contract of an opportunity.
    /// </summary>
    public class OpportunityContractingPointOfContact : IOpportunityPointOfContact
    {
        public int ID { get; set; }

        public virtual Company Company { get; set; }

        public virtual Employee Employee { get; set; }
    }
}
