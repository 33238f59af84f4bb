/*
 * A ribbon button definition that carries a drop-down list of menu items. The list is never null:
 * it is empty when no menu is given, and otherwise a new list holding the given items.
 */
using System.Collections.Generic;

namespace CMS.ViewModels.Ribbon
{
    public class DropDownButtonDefinition : ResizableRibbonItem
    {
        public DropDownButtonDefinition(string header, string iconID, RibbonItemSize size, IEnumerable<MenuItem> menu = null, TooltipDefinition toolTip = null, int weight = 0)
            : base(header, iconID, size, toolTip, weight)
        {
            if (menu != null)
            {
                MenuItems = new List<MenuItem>(menu);
            }
        }

        public List<MenuItem> MenuItems { get; } = new List<MenuItem>();
    }
}
