namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A dated entry of an opportunity: who did what where.
    /// </summary>
    public class OpportunityDateItem
    {
        public string Date { get; set; }

        public string Employee { get; set; }

        public string Location { get; set; }

        public string Description { get; set; }
    }
}
