using System.Collections.Generic;

namespace CMS.Model
{
    /// <summary>
    /// A project a user sees, with the user's roles in it.
    /// </summary>
    public class VisibleProject
    {
        public VisibleProject()
        {
            Roles = new HashSet<Role>();
        }

        public int ID { get; set; }

        public virtual User User { get; set; }

        public int ProjectID { get; set; }

        public virtual Project Project { get; set; }

        public virtual ICollection<Role> Roles { get; set; }
    }
}
