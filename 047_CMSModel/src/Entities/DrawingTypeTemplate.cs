namespace CMS.Model
{
    /// <summary>
    /// The company-wide template of a drawing type, copied into new projects.
    /// </summary>
    public class DrawingTypeTemplate
    {
        public int ID { get; set; }

        public string Symbol { get; set; }

        public string Name { get; set; }
    }
}
