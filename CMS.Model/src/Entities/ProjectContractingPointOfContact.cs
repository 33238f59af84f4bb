namespace CMS.Model
{
    /// <summary>
    /// A contact for the contract of a project.
    /// </summary>
    public class ProjectContractingPointOfContact
    {
        public int ID { get; set; }

        public virtual Company Company { get; set; }

        public virtual Employee Employee { get; set; }
    }
}
