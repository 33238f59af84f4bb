namespace CMS.Model
{
    /// <summary>
    /// A design phase of the drawings of a project.
    /// </summary>
    public class DesignPhase : DrawingOption
    {
        public DesignPhase Clone() => Clone<DesignPhase>();
    }
}
