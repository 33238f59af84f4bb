namespace CMS.Model
{
    /// <summary>
    /// The company-wide template of a drawing type, copied into new projects.
    /// </summary>
    public class DrawingTypeTemplate : DrawingOption
    {
    }
}
