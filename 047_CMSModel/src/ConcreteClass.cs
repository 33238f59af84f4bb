namespace CMS.Model
{
    /// <summary>
    /// A class of concrete, e.g. the strength class C25/30.
    /// </summary>
    public class ConcreteClass
    {
        public string Name { get; set; }
    }
}
