/*
 * Describes a ribbon button: header, icon ID, size, tooltip and priority go to the
 * ResizableRibbonItem base, and the command is kept for the button to run. The string-tooltip
 * constructor wraps its text and chains here.
 */
using System.Windows.Input;

namespace CMS.ViewModels.Ribbon
{
    public class ButtonDefinition : ResizableRibbonItem
    {
        /// <summary>
        /// This overload always creates a TooltipDefinition, even when the tooltip text is null.
        /// </summary>
        public ButtonDefinition(string header, ICommand command, string iconID, RibbonItemSize size = null, string tooltip = null, int priority = 0)
            : this(header, command, iconID, size, new TooltipDefinition(header, tooltip), priority)
        { }

        public ButtonDefinition(string header, ICommand command, string iconID, RibbonItemSize size = null, TooltipDefinition tooltip = null, int priority = 0)
            : base(header, iconID, size, tooltip, priority)
        {
            Command = command;
        }

        /// <summary>
        /// Set once in the constructor and never checked, so it may be null.
        /// </summary>
        public ICommand Command { get; }
    }
}
