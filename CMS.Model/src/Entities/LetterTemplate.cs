namespace CMS.Model
{
    /// <summary>
    /// A company-wide template of letters.
    /// </summary>
    public class LetterTemplate
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public string Subject { get; set; }

        public string LetterStart { get; set; }

        public string LetterEnd { get; set; }
    }
}
