using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A company that draws the drawings of a project.
    /// </summary>
    public class Designer
    {
        public int ID { get; set; }

        public int ProjectID { get; set; }

        public virtual Company Company { get; set; }

        public string Symbol { get; set; }

        [NotMapped]
        public string FullName => Symbol + " " + Company?.Name;
    }
}
