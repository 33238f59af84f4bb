using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A status of deficiencies and of their causers.
    /// </summary>
    [Table("deficiency_statuses")]
    public class DeficiencyStatus : OptionBase
    {
        /// <summary>
        /// Whether a deficiency with this status is closed.
        /// </summary>
        public bool DeficiencyClosed { get; set; }
    }
}
