using System;
using CMS.Controllers.Files;

namespace CMS.Controllers.Configuration
{
    /// <summary>
    /// Carries information about a file that needs to  be deleted.
    /// </summary>
    public class DeleteAttachmentFileInfo : CleanupAttachmentInfo
    {
        /// <summary>
        /// Initializes the instance.
        /// </summary>
        /// <param name="fileName">the file</param>
        public DeleteAttachmentFileInfo(string fileName)
        {
            FileName = fileName;
        }

        /// <summary>
        /// Gets the name of the file
        /// </summary>
        public string FileName { get; }

        /// <inheritdoc/>
        public override bool Cleanup(IFileManager fileManager)
        {
            // A file name that is not a GUID reports false without calling the file manager.
            return Guid.TryParse(FileName, out var fileGuid) && fileManager.Delete(fileGuid);
        }
    }
}
