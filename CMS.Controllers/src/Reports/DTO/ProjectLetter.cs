namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A letter of the project, the choice of the letter filter.
    /// </summary>
    public class ProjectLetter : ILetterFilterable
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public string Subject { get; set; }

        public string LetterStart { get; set; }

        public string LetterEnd { get; set; }
    }
}
