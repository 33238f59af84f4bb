using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Ribbon
{
    public abstract class RibbonItem : NotifyObject
    {
        protected RibbonItem(string header, TooltipDefinition toolTip = null, int weight = 0)
        {
            Header = header;
            // A missing tooltip becomes a header-only tooltip, so ToolTip is never null.
            ToolTip = toolTip ?? new TooltipDefinition(header);
            OrderWeight = weight;
        }

        public TooltipDefinition ToolTip { get; }

        /// <summary>
        /// A weight used for grouping. Nested items arround weight 0 will appear in one group
        /// the possibility of several groups gives a container the posibility to define a completely
        /// own order. Should be an integer.
        /// </summary>
        public int OrderWeight { get; }

        public string Header { get; }
    }
}
