/*
 * Carries what a report needs to print a project's letterhead. The header, footer, logo and
 * address picture are raw bytes, and the project, contract and company details are text.
 */
namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// The project's letter header, footer, logo and address for the reports, registered as
    /// "ReportTemplate".
    /// </summary>
    public class ReportTemplate
    {
        /// <summary>
        /// Nullable, so a template can exist with no project attached.
        /// </summary>
        public int? ProjectID { get; set; }

        /// <summary>
        /// Each image is held as a byte array; an image never set stays null.
        /// </summary>
        public byte[] LetterHeader { get; set; }

        public byte[] LetterFooter { get; set; }

        public byte[] ReportLogo { get; set; }

        public byte[] AddressImage { get; set; }

        public string Project { get; set; }

        public string LocationName { get; set; }

        public string WBSName { get; set; }

        public string ContractNumber { get; set; }

        public string ContractName { get; set; }

        public string ProjectNumber { get; set; }

        public string Company { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string Address3 { get; set; }

        public string Street { get; set; }

        public string Zip { get; set; }

        public string Town { get; set; }

        public string PhoneNumer { get; set; }

        public string FaxNumer { get; set; }

        public string EmailAddress { get; set; }

        public string Version { get; set; }
    }
}
