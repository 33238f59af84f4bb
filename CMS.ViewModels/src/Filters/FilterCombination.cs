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

        /// <summary>
        /// The names of the text search: the whole expression, all of its words, one of them.
        /// </summary>
        Contains = WholeExpression,
        ContainsAll = And,
        ContainsOne = Or,
    }
}
