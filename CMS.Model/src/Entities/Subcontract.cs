namespace CMS.Model
{
    /// <summary>
    /// A subcontract of a company on a project.
    /// </summary>
    public class Subcontract
    {
        public int ID { get; set; }

        public virtual ProjectCompany ProjectCompany { get; set; }
    }
}
