namespace CMS.Model
{
    /// <summary>
    /// A design state of the drawings of a project.
    /// </summary>
    public class DesignState : DrawingOption
    {
        public DesignState Clone() => Clone<DesignState>();
    }
}
