/*
 * An icon ribbon item with one size per ribbon layout. A null size falls back to
 * RibbonItemSize.Default.
 */
namespace CMS.ViewModels.Ribbon
{
    public abstract class ResizableRibbonItem : IconRibbonItem
    {
        protected ResizableRibbonItem(string header, string iconID, RibbonItemSize size,
            TooltipDefinition toolTip = null, int weight = 0)
            : base(header, iconID, toolTip, weight)
        {
            SizeDefinition = size ?? RibbonItemSize.Default;
        }

        public RibbonItemSize SizeDefinition { get; }
    }
}
