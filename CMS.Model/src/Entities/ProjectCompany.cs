/*
 * Links a company to a project, with a category, an evaluation and an inactive flag; Category and
 * Evaluation go through the base class's Set, and the rest are plain properties.
 */
namespace CMS.Model
{
    /// <summary>
    /// A company working on a project.
    /// </summary>
    public class ProjectCompany : NotifyingEntity
    {
        private CompanyCategory category;
        private int evaluation;

        public int ID { get; set; }

        public int ProjectID { get; set; }

        public virtual Project Project { get; set; }

        public int CompanyID { get; set; }

        public virtual Company Company { get; set; }

        /// <summary>
        /// Nullable, so a company may be on a project without a category.
        /// </summary>
        public int? CategoryID { get; set; }

        public virtual CompanyCategory Category
        {
            get => category;
            set => Set(ref category, value);
        }

        public int Evaluation
        {
            get => evaluation;
            set => Set(ref evaluation, value);
        }

        public bool Inactive { get; set; }
    }
}
