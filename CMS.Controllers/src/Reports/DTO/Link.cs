namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A link of the link collection.
    /// </summary>
    public class Link
    {
        public string URL { get; set; }

        public string Description { get; set; }

        public string Area { get; set; }

        public string Category { get; set; }

        public string Usage { get; set; }

        public string Date { get; set; }
    }
}
