namespace CMS.Model
{
    /// <summary>
    /// The company-wide template of a design phase, copied into new projects.
    /// </summary>
    public class DesignPhaseTemplate
    {
        public int ID { get; set; }

        public string Symbol { get; set; }

        public string Name { get; set; }
    }
}
