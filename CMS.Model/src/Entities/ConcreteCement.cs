using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A line of a delivery slip.
    /// </summary>
    [Table("concrete_cements")]
    public class ConcreteCement
    {
        public int ID { get; set; }

        public virtual ConcreteDeliverySlip DeliverySlip { get; set; }

        public string Description { get; set; }

        public double? Quantity { get; set; }
    }
}
