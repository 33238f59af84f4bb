namespace CMS.DB
{
    /// <summary>
    /// The comparison of a <see cref="DBColumnFilter"/>.
    /// </summary>
    public enum ComparisonOperator
    {
        Equal
    }
}
