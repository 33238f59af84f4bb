using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// The standard working time of an employee.
    /// </summary>
    [Table("time_standardtime")]
    public class TimeStandard
    {
        public int ID { get; set; }

        public Employee Employee { get; set; }
    }
}
