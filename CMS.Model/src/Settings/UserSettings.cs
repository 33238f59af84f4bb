using System.Collections.Generic;

namespace CMS.Model
{
    /// <summary>
    /// The settings of the user (see <see cref="UserSettingsHelper"/>): the last login, the theme
    /// and the columns and filters of each module.
    /// </summary>
    public class UserSettings
    {
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the name of the connection last logged in to.
        /// </summary>
        public string Database { get; set; }

        public string Language { get; set; }

        public Themes Theme { get; set; }

        public List<ColumnDefinition> Columns { get; set; } = new List<ColumnDefinition>();

        public List<FilterDefinition> Filters { get; set; } = new List<FilterDefinition>();
    }
}
