using AvalonDock.Layout;
using CMS.ViewModels;
using CMS.ViewModels.Acquisition;
using System.Windows;
using System.Windows.Controls;

namespace CMS2
{
    /// <summary>
    /// Picks the tab template from the module behind the item: a Grid gets no template, a module
    /// view model or docked content wrapping one gets its module's template, anything else gets the
    /// default.
    /// </summary>
    public class TabsTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // This filtering code was designed to resolve an issue in the AvalonDock datagrid.
            // Don't delete it, in case you fix the Datagrid.
            // See this post: https://stackoverflow.com/questions/6649408/blank-row-at-the-bottom-of-the-wpfdatagridcontrol/6650196#6650196
            if (item is Grid) return null;
            else if (item is IModuleViewModelBase)
            {
               IModuleViewModelBase vm = item as IModuleViewModelBase;
               return ModuleFactory.Instance.GetModuleTemplate(vm.Module);
            }
            else if (item is LayoutContent)
            {
                // Content that isn't a module view model falls through to the default template
                // instead of returning null.
                var moduleVM = (item as LayoutContent).Content as IModuleViewModelBase;
                if( moduleVM != null)
                {
                    return ModuleFactory.Instance.GetModuleTemplate(moduleVM.Module);
                }
            }
            // Reached for every item that matched no module, including LayoutContent without a
            // module.
            return base.SelectTemplate(item, container);
        }

    }
}
