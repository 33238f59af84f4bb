using System;
using CMS.Controllers.Files;

namespace CMS.Controllers.Configuration
{
    /// <summary>
    /// Information on how to clear the attachment info.
    /// </summary>
    public class ClearAttachmentInfo : CleanupAttachmentInfo
    {
        /// <summary>
        /// initializs the instance.
        /// </summary>
        /// <param name="clearGuidDelegate">the delegate for clearing up the guids</param>
        public ClearAttachmentInfo(Action clearGuidDelegate)
        {
            // The delegate may be null, in which case Cleanup does nothing.
            ClearGuidDelegate = clearGuidDelegate;
        }

        /// <summary>
        /// Contains the delegate for clearing the attached files guids
        /// </summary>
        private Action ClearGuidDelegate { get; }

        /// <inheritdoc/>
        public override bool Cleanup(IFileManager fileManager)
        {
            ClearGuidDelegate?.Invoke();

            // Always reports success; no failure of the delegate is reflected beyond an exception
            // it throws.
            return true;
        }
    }
}
