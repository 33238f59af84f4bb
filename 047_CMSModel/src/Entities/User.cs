using System.Collections.Generic;

namespace CMS.Model
{
    /// <summary>
    /// A user of the suite.
    /// </summary>
    public class User
    {
        public User()
        {
            GeneralRoles = new HashSet<Role>();
            VisibleProjects = new HashSet<VisibleProject>();
        }

        public int ID { get; set; }

        public string UserName { get; set; }

        public string FullName { get; set; }

        public string PasswordHash { get; set; }

        public Employee Employee { get; set; }

        public ICollection<Role> GeneralRoles { get; set; }

        public ICollection<VisibleProject> VisibleProjects { get; set; }

        /// <summary>
        /// The project the user works on.
        /// </summary>
        public Project Project { get; set; }

        /// <summary>
        /// The licensed modules, flags.
        /// </summary>
        public int Modules { get; set; }

        public bool Online { get; set; }

        public string Session { get; set; }
    }
}
