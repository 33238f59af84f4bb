/*
 * Holds a placement as printed text. DummyHelper takes Concrete and StrengthClass from the same
 * linked concrete. DeliverySlips joins the linked slip numbers with commas.
 */
namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A placement of concrete with its concrete and delivery slips.
    /// </summary>
    public class ConcretePlacement
    {
        public string PlacementDate { get; set; }

        public string WBSItem { get; set; }

        public string Location { get; set; }

        public string ConstructionElement { get; set; }

        public string Concrete { get; set; }

        public string StrengthClass { get; set; }

        public string ExposureClass { get; set; }

        public string MoistureClass { get; set; }

        public string Quantity { get; set; }

        public string DeliverySlips { get; set; }
    }
}
