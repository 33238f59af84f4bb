/*
 * A menu entry with a command, an optional icon and group name, and its own nested list of submenu
 * items, which starts empty and is never replaced.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace CMS.ViewModels.Ribbon
{
    public class MenuItem : IconRibbonItem
    {
        /// <summary>
        /// A string tooltip is wrapped with the header as its title. A null tooltip is passed on as
        /// null, so RibbonItem creates a tooltip that has only the header.
        /// </summary>
        public MenuItem(string header, ICommand command, string iconID = null, string toolTip = null, string group = null)
            : this(header, command, iconID, toolTip == null ? null : new TooltipDefinition(header, toolTip), group)
        { }

        public List<MenuItem> MenuItems { get; } = new List<MenuItem>();

        public MenuItem(string header, ICommand command, string iconID = null, TooltipDefinition toolTip = null, string group = null)
            : base(header, iconID, toolTip, 0)
        {
            Command = command;
            Group = group;
        }

        public ICommand Command { get; }

        public string Group { get; }
    }
}
