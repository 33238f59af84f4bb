using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// An employee of a company.
    /// </summary>
    [Table("employees")]
    public class Employee : IComparable
    {
        public int ID { get; set; }

        public string Title { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Position { get; set; }

        public string Department { get; set; }

        public int CompanyID { get; set; }

        public virtual Company Company { get; set; }

        public string Phone { get; set; }

        public string Mobile { get; set; }

        public string Fax { get; set; }

        public string Email { get; set; }

        public DateTime? Birthday { get; set; }

        public Guid? GUID { get; set; }

        public bool Inactive { get; set; }

        /// <summary>
        /// Whether the employee is in the recycle bin.
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// Why the employee was put in the recycle bin, as the user entered it.
        /// </summary>
        public string DeletionReason { get; set; }

        public DateTime? ModifiedOn { get; set; }

        public string ModifiedBy { get; set; }

        /// <summary>
        /// The name as shown: last name, first name.
        /// </summary>
        [NotMapped]
        public string Name => string.IsNullOrWhiteSpace(FirstName) ? LastName : LastName + ", " + FirstName;

        /// <summary>
        /// Employees sort by name.
        /// </summary>
        public int CompareTo(object obj)
        {
            return string.Compare(Name, (obj as Employee)?.Name, StringComparison.CurrentCulture);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
