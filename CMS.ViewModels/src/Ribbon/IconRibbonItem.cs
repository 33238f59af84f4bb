/*
 * A ribbon item with an optional icon. A non-blank iconID becomes a pack URI to a PNG in the
 * shared images folder, for example "Save" ends in Images/Save.png. Otherwise Icon stays null.
 */
namespace CMS.ViewModels.Ribbon
{
    public abstract class IconRibbonItem : RibbonItem
    {
        private const string iconURI = @"pack://application:,,,/CMS.ResX;component/Images/";

        protected IconRibbonItem(string header, string iconID, TooltipDefinition toolTip = null, int weight = 0)
            : base(header, toolTip, weight)
        {
            if (!string.IsNullOrWhiteSpace(iconID))
            {
                Icon = iconURI + iconID + ".png";
            }
        }

        public string Icon { get; }
    }
}
