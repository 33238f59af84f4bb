namespace CMS.Model
{
    /// <summary>
    /// A class of concrete, e.g. the strength class C25/30.
    /// </summary>
    public class ConcreteClass
    {
        public string Name { get; set; }

        /// <summary>
        /// The name, as lists show the class (e.g. the exposition classes to select).
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
