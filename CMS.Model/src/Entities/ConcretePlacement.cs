/*
 * Entity for a concrete placement, stored in concrete_placements. It records when and where
 * concrete was placed, which concrete was used and which classes apply, and links to delivery
 * slips through ConcretePlacementDeliverySlip entities. The ordered quantity is stored in the
 * order_quantity column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A placement of concrete in a part of the building.
    /// </summary>
    [Table("concrete_placements")]
    public class ConcretePlacement
    {
        public ConcretePlacement()
        {
            DeliverySlips = new HashSet<ConcretePlacementDeliverySlip>();
        }

        public int ID { get; set; }

        public int ProjectID { get; set; }

        public DateTime? PlacementDate { get; set; }

        /// <summary>
        /// The context maps this link to the wbs_id column.
        /// </summary>
        public virtual WBSItem WBSItem { get; set; }

        public string Location { get; set; }

        public string ConstructionElement { get; set; }

        public virtual Concrete Concrete { get; set; }

        /// <summary>
        /// These classes are free strings. Nothing here limits them to the names listed in
        /// ConcreteData.
        /// </summary>
        public string ExposureClass { get; set; }

        public string MoistureClass { get; set; }

        /// <summary>
        /// The ordered quantity.
        /// </summary>
        [Column("order_quantity")]
        public double? Quantity { get; set; }

        public virtual ICollection<ConcretePlacementDeliverySlip> DeliverySlips { get; set; }
    }
}
