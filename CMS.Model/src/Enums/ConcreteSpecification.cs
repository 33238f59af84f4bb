namespace CMS.Model
{
    /// <summary>
    /// How the concrete of a delivery slip is specified. A slip without a specification counts as
    /// one of concrete by composition, whose lines (cement, aggregates, ...) the slip lists.
    /// </summary>
    public enum ConcreteSpecification
    {
        Composition,
        Standard,
        Special
    }
}
