namespace CMS.Model
{
    /// <summary>
    /// A contact for the technical questions of an opportunity.
    /// </summary>
    public class OpportunityTechnicalPointOfContact : IOpportunityPointOfContact
    {
        public int ID { get; set; }

        public Company Company { get; set; }

        public Employee Employee { get; set; }
    }
}
