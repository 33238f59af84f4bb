namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A delivery of material on the day of a daily report.
    /// </summary>
    public class MaterialDelivery
    {
        public string Company { get; set; }

        public string Material { get; set; }

        public string Quantity { get; set; }

        public string Unit { get; set; }
    }
}
