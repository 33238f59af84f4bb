using System.Windows.Controls;

namespace CMS.Views.Controls
{
    /// <summary>
    /// The base of every module panel: the content of a document tab of the main window, shown
    /// for the module's view model, its DataContext.
    /// </summary>
    public class DocumentPanel : UserControl
    {
    }
}
