namespace CMS.Controllers.Reports.DTO
{
    /// <summary>
    /// A check of a check list and its result.
    /// </summary>
    public class QCItem
    {
        public string List { get; set; }

        public string WBSItem { get; set; }

        public string Location { get; set; }

        public string Category { get; set; }

        public string Check { get; set; }

        public bool CheckOK { get; set; }

        public string Comments { get; set; }

        public string ModifiedOn { get; set; }
    }
}
