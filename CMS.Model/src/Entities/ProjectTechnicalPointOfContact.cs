using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A contact for the technical questions of a project.
    /// </summary>
    [Table("project_technicalpointofcontact")]
    public class ProjectTechnicalPointOfContact
    {
        public int ID { get; set; }

        public virtual Company Company { get; set; }

        public virtual Employee Employee { get; set; }
    }
}
