namespace CMS.Model
{
    /// <summary>
    /// A contact for the technical questions of an opportunity.
    /// </summary>
    public class OpportunityTechnicalPointOfContact : IOpportunityPointOfContact
    {
        public int ID { get; set; }

        public virtual Company Company { get; set; }

        public virtual Employee Employee { get; set; }
    }
}
