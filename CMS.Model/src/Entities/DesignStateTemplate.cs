namespace CMS.Model
{
    /// <summary>
    /// The company-wide template of a design state, copied into new projects.
    /// </summary>
    public class DesignStateTemplate : DrawingOption
    {
    }
}
