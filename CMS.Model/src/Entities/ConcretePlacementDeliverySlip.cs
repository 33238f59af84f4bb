using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// The share of a delivery slip that went into a placement.
    /// </summary>
    [Table("concrete_placement_delivery_slip")]
    public class ConcretePlacementDeliverySlip
    {
        [Key, Column(Order = 0)]
        public int PlacementID { get; set; }

        [Key, Column(Order = 1)]
        public int DeliverySlipID { get; set; }

        public virtual ConcretePlacement Placement { get; set; }

        public virtual ConcreteDeliverySlip DeliverySlip { get; set; }

        /// <summary>
        /// The share, 1 for all of the slip.
        /// </summary>
        public double Percent { get; set; }
    }
}
