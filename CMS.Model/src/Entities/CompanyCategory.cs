namespace CMS.Model
{
    /// <summary>
    /// A category of companies: client, internal, subcontractor ...
    /// </summary>
    public class CompanyCategory : OptionBase
    {
        public bool IsClient { get; set; }

        public bool IsInternal { get; set; }

        public bool IsSub { get; set; }
    }
}
