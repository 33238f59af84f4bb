/*
 * Holds the name, company and email sent in a trial license request.
 */
namespace CMS.Controllers.License
{
    public class RequestLicenseDTO
    {
        public string Name { get; set; }
        public string Company { get; set; }
        public string EmailAddress { get; set; }
    }
} 
