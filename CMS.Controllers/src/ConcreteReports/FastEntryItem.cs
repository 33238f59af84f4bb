using System;
using CMS.Model;

namespace CMS.Controllers.ConcreteReports
{
    /// <summary>
    /// A row of the fast entry of delivery slips: the values of one new slip.
    /// </summary>
    public class FastEntryItem
    {
        public string SlipNumber { get; set; }

        public DateTime? DeliveryDate { get; set; }

        public double? DeliverySlipQuantity { get; set; }

        public Company Supplier { get; set; }

        public string ConcreteType { get; set; }

        public string ConcreteSpecification { get; set; }
    }
}
