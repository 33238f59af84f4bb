/*
 * A flat record of one user for the reports, holding the user's employee, company and roles as
 * text values rather than as linked objects.
 */
namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A user with the employee and roles.
    /// </summary>
    public class User
    {
        public string UserName { get; set; }

        public string FullName { get; set; }

        public string Employee { get; set; }

        public string Company { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string Roles { get; set; }

        public bool Online { get; set; }
    }
}
