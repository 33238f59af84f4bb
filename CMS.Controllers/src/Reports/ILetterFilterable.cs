namespace CMS.Controllers.Reports
{
    ///<summary>Filterable interface for filtering collections of letters</summary>
    public interface ILetterFilterable
    {
        /// <summary>
        /// Name the letters are filtered by.
        /// </summary>
        string Name { get; set; }
    }
}
