namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A test of a sample of concrete: the placement and the delivery slip it was taken from.
    /// </summary>
    public class ConcreteTest
    {
        public string Placement { get; set; }

        public string DeliverySlip { get; set; }
    }
}
