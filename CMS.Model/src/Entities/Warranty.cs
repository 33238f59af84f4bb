namespace CMS.Model
{
    /// <summary>
    /// A warranty of a project.
    /// </summary>
    public class Warranty
    {
        public int ID { get; set; }

        public string Name { get; set; }
    }
}
