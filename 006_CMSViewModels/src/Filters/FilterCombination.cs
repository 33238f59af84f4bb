namespace CMS.ViewModels.Filters
{
    public enum FilterCombination
    {
        /// <summary>
        /// Zero is the default when no combination is set.
        /// </summary>
        WholeExpression = 0,
        And = 1,
        Or = 2,
    }
}
