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

        public virtual Employee Employee { get; set; }

        public virtual ICollection<Role> GeneralRoles { get; set; }

        public virtual ICollection<VisibleProject> VisibleProjects { get; set; }

        /// <summary>
        /// The project the user works on.
        /// </summary>
        public virtual Project Project { get; set; }

        /// <summary>
        /// The licensed modules, flags.
        /// </summary>
        public int Modules { get; set; }

        public bool Online { get; set; }

        public string Session { get; set; }

        /// <summary>
        /// The signature of the user's e-mails, HTML.
        /// </summary>
        public string Signature { get; set; }
    }
}
