/*
 * Describes a titled ribbon group that holds its ribbon items and an optional icon path built from
 * an icon ID.
 */
using System.Collections.Generic;
using System.Linq;

namespace CMS.ViewModels.Ribbon
{
    public class GroupDefinition
    {
        /// <summary>
        /// Prefix of a WPF pack URI into the Images folder of the CMS.ResX assembly; the icon ID
        /// and ".png" are appended.
        /// </summary>
        private const string iconURI = @"pack://application:,,,/CMS.ResX;component/Images/";

        public GroupDefinition(string header, string iconID)
            : this(header, iconID, null)
        { }

        public GroupDefinition(string header, string iconID, params IEnumerable<RibbonItem> items)
        {
            Header = header;
            // With no items, or a null array, Items is an empty list and never null.
            Items = (items == null ? null : items.ToList()) ?? new List<RibbonItem>();

            // A null, empty or whitespace ID leaves Icon null; the ID "save" gives
            // ".../Images/save.png".
            if (!string.IsNullOrWhiteSpace(iconID))
            {
                Icon = iconURI + iconID + ".png";
            }
        }

        public string Header { get; }

        public string Icon { get; }

        public List<RibbonItem> Items { get; }
    }
}
