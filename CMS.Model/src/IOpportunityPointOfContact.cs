namespace CMS.Model
{
    /// <summary>
    /// A contact person of an opportunity.
    /// </summary>
    public interface IOpportunityPointOfContact
    {
        Company Company { get; set; }

        Employee Employee { get; set; }
    }
}
