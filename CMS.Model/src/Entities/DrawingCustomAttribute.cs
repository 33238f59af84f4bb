namespace CMS.Model
{
    /// <summary>
    /// A free attribute of the drawings of a project.
    /// </summary>
    public class DrawingCustomAttribute : DrawingOption
    {
        public DrawingCustomAttribute Clone() => Clone<DrawingCustomAttribute>();
    }
}
