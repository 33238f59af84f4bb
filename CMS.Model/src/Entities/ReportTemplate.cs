namespace CMS.Model
{
    /// <summary>
    /// The letter header, footer, address image and logo of the reports of a project.
    /// </summary>
    public class ReportTemplate
    {
        public int ID { get; set; }

        public int ProjectID { get; set; }

        public virtual Project Project { get; set; }

        public byte[] LetterHeader { get; set; }

        public byte[] LetterFooter { get; set; }

        public byte[] AddressImage { get; set; }

        public byte[] ReportLogo { get; set; }

        /// <summary>
        /// Copies the values into a new item that belongs to no project yet.
        /// </summary>
        public ReportTemplate Clone()
        {
            return new ReportTemplate
            {
                LetterHeader = LetterHeader,
                LetterFooter = LetterFooter,
                AddressImage = AddressImage,
                ReportLogo = ReportLogo
            };
        }
    }
}
