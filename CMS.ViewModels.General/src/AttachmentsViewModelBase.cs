using CMS.Controllers;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.General
{
    /// <summary>
    /// Represents the base class for the <see cref="AttachmentsViewModel{T, U}"/>.
    /// </summary>
    public abstract class AttachmentsViewModelBase : DBViewModelBase<CMSContext>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttachmentsViewModelBase"/> class.
        /// </summary>
        /// <param name="manager">The manager.</param>
        protected AttachmentsViewModelBase(DBControllerBase<CMSContext> manager) : base(manager)
        {
        }
    }
}
