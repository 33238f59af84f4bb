namespace CMS.Controllers.Reports
{
    /// <summary>Filterable interface for filtering collections of companies</summary>
    public interface ICompanyFilterable
    {
        /// <summary>
        /// Name the companies are filtered by.
        /// </summary>
        string Name { get; set; }
    }
}
