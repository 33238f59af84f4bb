/*
 * Extends module view models with the current project and its ID.
 */
using CMS.Model;

namespace CMS.ViewModels
{
    public interface IProjectModuleViewModelBase : IModuleViewModelBase
    {
        Project CurrentProject { get; }

        int CurrentProjectID { get; }
    }
}
