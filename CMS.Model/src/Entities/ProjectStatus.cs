namespace CMS.Model
{
    /// <summary>
    /// A status of projects.
    /// </summary>
    public class ProjectStatus : OptionBase
    {

    }
}
