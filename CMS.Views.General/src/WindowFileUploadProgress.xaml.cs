namespace CMS.Views.General
{
    /// <summary>
    /// Shows the upload of files, see <see cref="WindowFileTransferProgress"/>.
    /// </summary>
    public class WindowFileUploadProgress : WindowFileTransferProgress
    {
        /// <summary>
        /// Reuses the base transfer window unchanged, including its auto-start and auto-close.
        /// </summary>
        public WindowFileUploadProgress()
        {
        }
    }
}
