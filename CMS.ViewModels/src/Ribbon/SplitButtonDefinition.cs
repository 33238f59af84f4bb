/*
 * A drop-down button definition that also holds a command of its own. Its constructor takes the
 * command before the size and icon ID, in a different order from the base constructor.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace CMS.ViewModels.Ribbon
{
    public class SplitButtonDefinition : DropDownButtonDefinition
    {
        public SplitButtonDefinition(string header, ICommand command, RibbonItemSize size, string iconID, IEnumerable<MenuItem> menu = null, TooltipDefinition toolTip = null, int weight = 0)
            : base(header, iconID, size, menu, toolTip, weight)
        {
            Command = command;
        }

        public ICommand Command { get; }
    }
}
