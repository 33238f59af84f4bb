using System.Windows.Controls;

namespace CMS.Views.Controls
{
    /// <summary>
    /// A button of a dialog's tool bar that runs one of the module's commands.
    /// </summary>
    public class ModuleMenuButton : Button
    {
    }
}
