namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// An employee of a company, with the photo where the report shows it.
    /// </summary>
    public class Employee
    {
        public string Name { get; set; }

        public string Title { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Position { get; set; }

        public string Department { get; set; }

        public string Phone { get; set; }

        public string Mobile { get; set; }

        public string Fax { get; set; }

        public string Email { get; set; }

        public string Birthday { get; set; }

        public bool Inactive { get; set; }

        public byte[] Photo { get; set; }
    }
}
