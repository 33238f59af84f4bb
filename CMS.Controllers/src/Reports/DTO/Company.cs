/*
 * Holds one company for the address reports as DummyHelper fills it. Every field is ready to
 * print: Country and Category are already in the report's language, and MainCompany is only a
 * name.
 */
using System.Collections.Generic;

namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A company with its address and employees; its name is the companies filter's.
    /// </summary>
    public class Company : ICompanyFilterable
    {
        public string Name { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string Address3 { get; set; }

        public string Street { get; set; }

        public string Zip { get; set; }

        public string Town { get; set; }

        public string Country { get; set; }

        public string Phone { get; set; }

        public string Fax { get; set; }

        public string Email { get; set; }

        public string Homepage { get; set; }

        public string Fields { get; set; }

        public string Category { get; set; }

        public string MainCompany { get; set; }

        /// <summary>
        /// DummyHelper always sets a list, sorted by name and empty when no undeleted employee is
        /// left.
        /// </summary>
        public List<Employee> Employees { get; set; }
    }
}
