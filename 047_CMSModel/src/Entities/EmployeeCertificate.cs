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

        public Employee Employee { get; set; }

        public CertificateType CertificateType { get; set; }

        public ICollection<EmployeeCertificateAttachment> Attachments { get; set; }
    }
}
