namespace CMS.Model
{
    /// <summary>
    /// A kind of drawing of a project.
    /// </summary>
    public class DrawingKind : DrawingOption
    {
        public DrawingKind Clone() => Clone<DrawingKind>();
    }
}
