using CMS.Controllers.Files;

namespace CMS.Controllers.Configuration
{
    /// <summary>
    /// Base for one cleanup step on stored attachments; each subclass decides what Cleanup does
    /// with the file manager.
    /// </summary>
    public abstract class CleanupAttachmentInfo
    {
        /// <summary>
        /// Cleanups the file using the provided file manager.
        /// </summary>
        /// <param name="fileManager">The file manager.</param>
        /// <returns>indication if the file was successfully deleted</returns>
        public abstract bool Cleanup(IFileManager fileManager);
    }
}
