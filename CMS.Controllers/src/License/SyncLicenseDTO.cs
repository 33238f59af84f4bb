/*
 * Holds the license code, company and version, serialized and encrypted for server requests.
 */
namespace CMS.Controllers.License
{
    public class SyncLicenseDTO
    {
        public string Code { get; set; }
        public string Company { get; set; }
        public string Version { get; set; }
    }
} 
