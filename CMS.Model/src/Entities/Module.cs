namespace CMS.Model
{
    /// <summary>
    /// A module of the suite, named as its <see cref="ModuleType"/>; rights belong to it.
    /// </summary>
    public class Module
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public bool IsProjectBased { get; set; }
    }
}
