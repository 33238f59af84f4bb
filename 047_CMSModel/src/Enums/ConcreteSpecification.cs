namespace CMS.Model
{
    /// <summary>
    /// How the concrete of a delivery slip is specified.
    /// </summary>
    public enum ConcreteSpecification
    {
        Standard,
        Special
    }
}
