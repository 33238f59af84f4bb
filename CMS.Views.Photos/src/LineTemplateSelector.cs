/*
 * Chooses a DataTemplate for a LineType value by looking up the resource named SolidTemplate,
 * DashedTemplate or DottedTemplate from the container element, so each line style gets its own
 * look.
 */
using System.Windows;
using System.Windows.Controls;
using CMS.ViewModels.Photos.ImageEditor;

namespace CMS.Views.Photos {
    /// <summary>
    /// Select the appropriate line template
    /// </summary>
    class LineTemplateSelector : DataTemplateSelector {
        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            var frameworkElement = container as FrameworkElement;

            // Returns null for a container that is not a FrameworkElement, a null item or a
            // non-LineType item, which leaves WPF to use its default template.
            if (frameworkElement == null || item == null || !(item is LineType))
                return null;

            switch ((LineType)item) {
                case LineType.Solid:
                    return frameworkElement.FindResource("SolidTemplate") as DataTemplate;
                case LineType.Dashed:
                    return frameworkElement.FindResource("DashedTemplate") as DataTemplate;
                case LineType.Dotted:
                    return frameworkElement.FindResource("DottedTemplate") as DataTemplate;
                default:
                    return null;
            }
        }
    }
}
