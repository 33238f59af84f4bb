namespace CMS.Model
{
    /// <summary>
    /// The company-wide template of a design state, copied into new projects.
    /// </summary>
    public class DesignStateTemplate
    {
        public int ID { get; set; }

        public string Symbol { get; set; }

        public string Name { get; set; }
    }
}
