namespace CMS.Model
{
    /// <summary>
    /// A type of drawing of a project.
    /// </summary>
    public class DrawingType : DrawingOption
    {
        public DrawingType Clone() => Clone<DrawingType>();
    }
}
