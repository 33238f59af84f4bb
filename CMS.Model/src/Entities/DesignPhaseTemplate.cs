namespace CMS.Model
{
    /// <summary>
    /// The company-wide template of a design phase, copied into new projects.
    /// </summary>
    public class DesignPhaseTemplate : DrawingOption
    {
    }
}
