using System.Collections.Generic;

namespace CMS.Model
{
    /// <summary>
    /// A role: a set of rights, general or for the projects a user sees.
    /// </summary>
    public class Role
    {
        public Role()
        {
            Rights = new HashSet<SpecialRight>();
        }

        public int ID { get; set; }

        public string Name { get; set; }

        public bool IsAdmin { get; set; }

        public bool IsProjectBased { get; set; }

        public int? RegionID { get; set; }

        public virtual ICollection<SpecialRight> Rights { get; set; }
    }
}
