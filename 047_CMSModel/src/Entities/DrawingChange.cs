namespace CMS.Model
{
    /// <summary>
    /// A change made in a version of a drawing.
    /// </summary>
    public class DrawingChange
    {
        public int ID { get; set; }

        public DrawingVersion DrawingVersion { get; set; }

        public string Employee { get; set; }
    }
}
