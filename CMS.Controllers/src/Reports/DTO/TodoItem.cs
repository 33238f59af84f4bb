namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A to-do item with those concerned, its due date and state.
    /// </summary>
    public class TodoItem
    {
        public string Description { get; set; }

        public string Creator { get; set; }

        public string Responsible { get; set; }

        public string DueDate { get; set; }

        public string DueInDays { get; set; }

        public string Priority { get; set; }

        public string Status { get; set; }

        public bool IsFinished { get; set; }

        public string Module { get; set; }

        public string ProjectName { get; set; }
    }
}
