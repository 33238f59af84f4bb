namespace CMS.Model
{
    /// <summary>
    /// An exposition class of concrete, e.g. XC1 of the category carbonation.
    /// </summary>
    public class ExpositionClass : ConcreteClass
    {
        public string Category { get; set; }
    }
}
