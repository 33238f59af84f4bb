/*
 * Entity for one concrete sample test, stored in concrete_tests. It links to the placement and the
 * delivery slip the sample belongs to.
 */
using System;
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

        public virtual ConcretePlacement Placement { get; set; }

        public virtual ConcreteDeliverySlip DeliverySlip { get; set; }

        public string TestNumber { get; set; }

        public string Responsible { get; set; }

        public DateTime? SampleTaken { get; set; }

        public double? ConcreteTemperature { get; set; }

        /// <summary>
        /// This is not nullable, so a test saved without setting it counts as having no deviation.
        /// </summary>
        public bool DeviationFromStandards { get; set; }
    }
}
