namespace CMS.Model
{
    /// <summary>
    /// The company-wide template of a drawing kind, copied into new projects.
    /// </summary>
    public class DrawingKindTemplate : DrawingOption
    {
    }
}
