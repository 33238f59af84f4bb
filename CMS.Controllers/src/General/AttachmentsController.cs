/*
 * Links stored files to entities through IFileAttachment, keeping the file's Guid and checksum on
 * the entity itself. Downloads pass the stored checksum along with the Guid, and uploads replace
 * any earlier file and record the new identity.
 */
using CMS.Controllers.Files;
using CMS.Model;
using System;

namespace CMS.Controllers.General
{
    /// <summary>
    /// Represents controller that manages attachments to CMS entities
    /// </summary>
    public class AttachmentsController : CMSController
    {
        /// <summary>Creates a new instance of AttachmentsController class</summary>
        public AttachmentsController() : base()
        {
        }

        /// <summary>Download file attached to the specified entity</summary>
        /// <param name="attachment">Interface, providing methods to attach files to different entities</param>
        public byte[] DownloadFile(IFileAttachment attachment)
        {
            // An entity with no Guid has no file, so null is returned; the stored checksum is
            // passed on as a nullable uint.
            if (attachment.GUID.HasValue)
                return DownloadFile(attachment.GUID.Value, (uint?)attachment.CRC);
            
            return null;
        }

        /// <summary>Uploads file and attaches it to the specified entity</summary>
        /// <param name="fileName">Name of the file to upload</param>
        /// <param name="attachment">Interface, providing methods to attach files to different entities</param>
        public Guid? UploadFile(string fileName, IFileAttachment attachment)
        {
            // The previous file is deleted before the new one is uploaded, so if the upload then
            // fails the old file is already gone.
            if(attachment.GUID.HasValue)
                DeleteFile(attachment.GUID.Value);

            FileData data = UploadFile(fileName);
            // Checksum and Guid are both written back, so later downloads can pass the matching
            // checksum.
            attachment.CRC = data.CRC;
            attachment.GUID = data.ID;
            return data.ID;
        }
    }
}
