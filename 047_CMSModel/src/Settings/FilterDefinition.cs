namespace CMS.Model
{
    /// <summary>
    /// A filter the user chose to show in a module.
    /// </summary>
    public class FilterDefinition
    {
        public ModuleType Module { get; set; }
    }
}
