namespace CMS.Model
{
    /// <summary>
    /// A delivery of material on the day of a daily report.
    /// </summary>
    public class MaterialDelivery
    {
        public int ID { get; set; }

        public virtual Company Company { get; set; }

        public string Material { get; set; }

        public int Quantity { get; set; }

        public string Unit { get; set; }
    }
}
