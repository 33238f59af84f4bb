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

        public User User { get; set; }

        public int ProjectID { get; set; }

        public Project Project { get; set; }

        public ICollection<Role> Roles { get; set; }
    }
}
