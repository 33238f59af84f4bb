using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A company of the address book; <see cref="MainCompany"/> is the one it belongs to.
    /// </summary>
    [Table("companies")]
    public class Company : IComparable
    {
        public Company()
        {
            SubCompanies = new HashSet<Company>();
            Employees = new HashSet<Employee>();
            Attachments = new HashSet<CompanyAttachment>();
        }

        public int ID { get; set; }

        public string Name { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string Address3 { get; set; }

        public string Street { get; set; }

        public string Zip { get; set; }

        public string Town { get; set; }

        public virtual Country Country { get; set; }

        public string Phone { get; set; }

        public string Fax { get; set; }

        public string Email { get; set; }

        public string Homepage { get; set; }

        /// <summary>
        /// The fields of work, as text.
        /// </summary>
        public string Fields { get; set; }

        public int? CategoryID { get; set; }

        public virtual CompanyCategory Category { get; set; }

        [InverseProperty(nameof(SubCompanies))]
        public virtual Company MainCompany { get; set; }

        [InverseProperty(nameof(MainCompany))]
        public virtual ICollection<Company> SubCompanies { get; set; }

        public virtual ICollection<Employee> Employees { get; set; }

        public virtual ICollection<CompanyAttachment> Attachments { get; set; }

        /// <summary>
        /// Whether the company is in the recycle bin.
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// Why the company was put in the recycle bin, as the user entered it.
        /// </summary>
        public string DeletionReason { get; set; }

        public DateTime? ModifiedOn { get; set; }

        public string ModifiedBy { get; set; }

        /// <summary>
        /// Companies sort by name.
        /// </summary>
        public int CompareTo(object obj)
        {
            return string.Compare(Name, (obj as Company)?.Name, StringComparison.CurrentCulture);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
