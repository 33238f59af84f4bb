using System.Collections.Generic;
using CMS.Model;

namespace CMS.Controllers
{
    /// <summary>
    /// Attachment manager interface
    /// </summary>
    /// <typeparam name="T">The type that the attachments are connected to.</typeparam>
    /// <typeparam name="U">The type of the attachments.</typeparam>
    public interface IAttachmentManager<T, U> : IDBControllerBase where U : IFileAttachment
    {
        /// <summary>Gets the name of the user.</summary>
        string UserName { get; }

        /// <summary>Gets the attachments.</summary>
        /// <param name="item">The item.</param>
        List<U> GetAttachments(T item);

        /// <summary>Adds the attachment.</summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="item">The item.</param>
        U AddAttachment(T item, string fileName);

        /// <summary>Deletes the attachment.</summary>
        /// <param name="item">The item.</param>
        void DeleteAttachment(U item);
    }
}
