namespace CMS.Model
{
    /// <summary>
    /// The company-wide letter header, footer and address image.
    /// </summary>
    public class ApplicationTemplate
    {
        public int ID { get; set; }

        public byte[] AddressImage { get; set; }

        public byte[] LetterFooter { get; set; }

        public byte[] LetterHeader { get; set; }
    }
}
