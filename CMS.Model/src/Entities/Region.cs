namespace CMS.Model
{
    /// <summary>
    /// A region projects and roles belong to.
    /// </summary>
    public class Region : OptionBase
    {

    }
}
