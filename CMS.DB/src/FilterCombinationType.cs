namespace CMS.DB
{
    /// <summary>
    /// How a <see cref="DBMultiFilter"/> combines its filters; its name in capitals is the SQL keyword.
    /// </summary>
    public enum FilterCombinationType
    {
        Or
    }
}
