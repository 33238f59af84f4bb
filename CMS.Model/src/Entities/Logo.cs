namespace CMS.Model
{
    /// <summary>
    /// A company logo for reports.
    /// </summary>
    public class Logo
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public byte[] Data { get; set; }

        public bool IsStandard { get; set; }
    }
}
