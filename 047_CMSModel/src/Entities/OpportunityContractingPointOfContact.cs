namespace CMS.Model
{
    /// <summary>
    /// A contact for the contract of an opportunity.
    /// </summary>
    public class OpportunityContractingPointOfContact : IOpportunityPointOfContact
    {
        public int ID { get; set; }

        public Company Company { get; set; }

        public Employee Employee { get; set; }
    }
}
