namespace CMS.Model
{
    /// <summary>
    /// A filter the user chose to show in a module; equal when module and filter are.
    /// </summary>
    public record FilterDefinition
    {
        public ModuleType Module { get; set; }

        public FilterType FilterType { get; set; }
    }
}
