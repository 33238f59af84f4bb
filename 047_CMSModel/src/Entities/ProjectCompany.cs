namespace CMS.Model
{
    /// <summary>
    /// A company working on a project.
    /// </summary>
    public class ProjectCompany : NotifyingEntity
    {
        private CompanyCategory category;

        public int ID { get; set; }

        public int ProjectID { get; set; }

        public Project Project { get; set; }

        public int CompanyID { get; set; }

        public Company Company { get; set; }

        public int? CategoryID { get; set; }

        public CompanyCategory Category
        {
            get => category;
            set => Set(ref category, value);
        }

        public int Evaluation { get; set; }

        public bool Inactive { get; set; }
    }
}
