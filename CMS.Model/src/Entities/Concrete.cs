using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A concrete type of the concrete register, of the company or of a project.
    /// </summary>
    [Table("concrete_register_items")]
    public class Concrete
    {
        public int ID { get; set; }

        public virtual Company Company { get; set; }

        public int? ProjectID { get; set; }

        public string Number { get; set; }

        public string StrengthClass { get; set; }

        public string ExpositionClass { get; set; }

        public string MoistureClass { get; set; }

        public string ConsistencyClass { get; set; }

        public int? MaxGrainSize { get; set; }

        public string MonitoringClass { get; set; }

        public string StrengthDevelopment { get; set; }

        public string FieldOfApplication { get; set; }

        /// <summary>
        /// The number, as the lists and filters of the concrete reports show the type.
        /// </summary>
        public override string ToString()
        {
            return Number;
        }
    }
}
