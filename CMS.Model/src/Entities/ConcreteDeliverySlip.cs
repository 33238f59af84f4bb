/*
 * Concrete delivery slip entity stored in concrete_delivery_slips. It belongs to a project only
 * through the ProjectID number and links to a supplier company. It holds collections of the
 * material components it lists (cements, aggregates, additives, admixtures and water) and is tied
 * to placements through ConcretePlacementDeliverySlip link entities. Supplier, ConcreteType,
 * DeliverySlipQuantity and ConcreteSpecification are written through the base class's Set method,
 * while SlipNumber and DeliveryDate are plain auto-properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace CMS.Model
{
    /// <summary>
    /// A delivery slip of concrete.
    /// </summary>
    [Table("concrete_delivery_slips")]
    public class ConcreteDeliverySlip : NotifyingEntity
    {
        /// <summary>
        /// Backing fields exist only for the properties whose setters go through Set.
        /// </summary>
        private double? deliverySlipQuantity;
        private string concreteSpecification;
        private Company supplier;
        private string concreteType;

        /// <summary>
        /// Every collection starts empty, so a new slip can take components and placements before
        /// it is saved.
        /// </summary>
        public ConcreteDeliverySlip()
        {
            Placements = new HashSet<ConcretePlacementDeliverySlip>();
            Cements = new HashSet<ConcreteCement>();
            Aggregates = new HashSet<ConcreteAggregate>();
            Additives = new HashSet<ConcreteAdditive>();
            Admixtures = new HashSet<ConcreteAdmixture>();
            Waters = new HashSet<ConcreteWater>();
        }

        public int ID { get; set; }

        public int ProjectID { get; set; }

        public virtual Company Supplier
        {
            get => supplier;
            set => Set(ref supplier, value);
        }

        public string SlipNumber { get; set; }

        public DateTime? DeliveryDate { get; set; }

        public string ConcreteType
        {
            get => concreteType;
            set => Set(ref concreteType, value);
        }

        public double? DeliverySlipQuantity
        {
            get => deliverySlipQuantity;
            set => Set(ref deliverySlipQuantity, value);
        }

        /// <summary>
        /// The specification, a name of <see cref="Model.ConcreteSpecification"/>.
        /// </summary>
        public string ConcreteSpecification
        {
            // Only the specification's name is stored, not a foreign key. Renaming a specification
            // therefore does not change the slips that refer to it.
            get => concreteSpecification;
            set => Set(ref concreteSpecification, value);
        }

        /// <summary>
        /// This is the same link entity type that ConcretePlacement.DeliverySlips uses, so each
        /// ConcretePlacementDeliverySlip ties one slip to one placement.
        /// </summary>
        public virtual ICollection<ConcretePlacementDeliverySlip> Placements { get; set; }

        public virtual ICollection<ConcreteCement> Cements { get; set; }

        public virtual ICollection<ConcreteAggregate> Aggregates { get; set; }

        public virtual ICollection<ConcreteAdditive> Additives { get; set; }

        public virtual ICollection<ConcreteAdmixture> Admixtures { get; set; }

        public virtual ICollection<ConcreteWater> Waters { get; set; }
    }
}
