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

        public Company Company { get; set; }

        public Employee Employee { get; set; }
    }
}
