namespace CMS.Model
{
    /// <summary>
    /// A building type of opportunities.
    /// </summary>
    public class BuildingType : OptionBase
    {

    }
}
