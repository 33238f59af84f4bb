/*
 * Holds a slip as printed text. DummyHelper sets Supplier to the supplier's name, the date in
 * short date form and the quantity with two decimals.
 */
namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A delivery slip of concrete.
    /// </summary>
    public class ConcreteDeliverySlip
    {
        public string SlipNumber { get; set; }

        public string Supplier { get; set; }

        public string DeliveryDate { get; set; }

        public string ConcreteType { get; set; }

        public string ConcreteSpecification { get; set; }

        public string Quantity { get; set; }
    }
}
