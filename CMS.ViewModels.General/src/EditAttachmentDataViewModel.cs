/*
 * Carries one attachment into the metadata dialog. The non-generic base type lets code refer to
 * the dialog without knowing the attachment type.
 */
using CMS.Controllers;
using CMS.Model;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.General
{
    public class EditAttachmentDataViewModel<U> : EditAttachmentDataViewModelBase where U : class, IFileAttachment
    {
        public EditAttachmentDataViewModel(U currentAttachment)
        {
            this.CurrentAttachment = currentAttachment;
        }

        /// <summary>
        /// The setter is private, so the dialog always refers to the attachment it was created
        /// with.
        /// </summary>
        public U CurrentAttachment { get; private set; }
    }

    public abstract class EditAttachmentDataViewModelBase : ViewModel
    {
    }
}
