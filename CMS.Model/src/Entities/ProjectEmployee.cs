namespace CMS.Model
{
    /// <summary>
    /// An employee working on a project.
    /// </summary>
    public class ProjectEmployee
    {
        public int ID { get; set; }

        public int ProjectID { get; set; }

        public virtual Project Project { get; set; }

        public virtual Employee Employee { get; set; }

        public string Responsibility { get; set; }

        public bool Inactive { get; set; }
    }
}
