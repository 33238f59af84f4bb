using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A test of a sample of concrete.
    /// </summary>
    [Table("concrete_tests")]
    public class ConcreteTest
    {
        public int ID { get; set; }

        public ConcretePlacement Placement { get; set; }

        public ConcreteDeliverySlip DeliverySlip { get; set; }
    }
}
