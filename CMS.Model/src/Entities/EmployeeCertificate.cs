using System.Collections.Generic;

namespace CMS.Model
{
    /// <summary>
    /// A certificate of an employee.
    /// </summary>
    public class EmployeeCertificate
    {
        public EmployeeCertificate()
        {
            Attachments = new HashSet<EmployeeCertificateAttachment>();
        }

        public int ID { get; set; }

        public virtual Employee Employee { get; set; }

        public virtual CertificateType CertificateType { get; set; }

        /// <summary>
        /// The kind of education the certificate proves, as text.
        /// </summary>
        public string EducationKind { get; set; }

        public virtual ICollection<EmployeeCertificateAttachment> Attachments { get; set; }
    }
}
