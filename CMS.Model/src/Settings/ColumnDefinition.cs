namespace CMS.Model
{
    /// <summary>
    /// A column of the grid of a module as the user left it.
    /// </summary>
    public class ColumnDefinition
    {
        public ModuleType Module { get; set; }

        public ColumnType ColumnType { get; set; }

        public int? Order { get; set; }

        /// <summary>
        /// Gets or sets the width; null means automatic.
        /// </summary>
        public double? Width { get; set; }

        public bool IsVisible { get; set; }

        public bool IsReadOnly { get; set; }
    }
}
