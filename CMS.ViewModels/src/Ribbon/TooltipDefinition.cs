/*
 * Holds a tooltip's title and text. Text equal to the title becomes null, so ("Save", "Save")
 * keeps only the title.
 */
namespace CMS.ViewModels.Ribbon
{
    public class TooltipDefinition
    {
        public TooltipDefinition(string title, string text = null)
        {
            Title = title;

            Text = title == text ? null : text;
        }

        public string Title { get; }

        public string Text { get; }
    }
}
