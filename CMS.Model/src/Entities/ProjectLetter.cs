namespace CMS.Model
{
    /// <summary>
    /// A template of letters of a project.
    /// </summary>
    public class ProjectLetter
    {
        public int ID { get; set; }

        public int ProjectID { get; set; }

        public string Name { get; set; }

        public string Subject { get; set; }

        public string LetterStart { get; set; }

        public string LetterEnd { get; set; }

        /// <summary>
        /// Copies the values into a new item that belongs to no project yet.
        /// </summary>
        public ProjectLetter Clone()
        {
            return new ProjectLetter
            {
                Name = Name,
                Subject = Subject,
                LetterStart = LetterStart,
                LetterEnd = LetterEnd
            };
        }
    }
}
