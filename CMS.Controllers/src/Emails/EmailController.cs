using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using CMS.Model;
using CMS.Tools.Net;

namespace CMS.Controllers.Emails
{
    /// <summary>
    /// The e-mails module: the e-mails the user sent (SMTPManager sends them), kept with their
    /// attachments on the file server; the user's signature; the e-mail lists of a project or the
    /// global ones (GeneralController).
    /// </summary>
    public class EmailController : GeneralController
    {
        public EmailController(Configuration.ConnectionManager connectionManager, string userName) : base(connectionManager, userName)
        {
        }

        public EmailController(string userName) : base(userName)
        {
        }

        public bool CanEditEmailLists()
        {
            return HasRight(Rights.EmailListsEdit);
        }

        #region Sender
        public string GetUserName()
        {
            return User.FullName;
        }

        /// <summary>
        /// Null when the user has no employee or the employee no address.
        /// </summary>
        public string GetUserEmailAddress()
        {
            return User.Employee?.Email;
        }

        public string GetSignature()
        {
            return User.Signature;
        }

        public void SetSignature(string signature)
        {
            User.Signature = signature;
        }
        #endregion

        #region E-mails
        /// <summary>
        /// The e-mails the user sent, newest first.
        /// </summary>
        public List<Email> GetEmails()
        {
            var userID = User.ID;
            var query = context.Set<Email>().Include(x => x.Attachments).Where(x => x.User.ID == userID).OrderByDescending(x => x.Sent);
            return Executor.GetList(query);
        }

        /// <summary>
        /// Keeps a sent e-mail: each attachment is uploaded to the file server (reverting deletes it
        /// again); added, not saved.
        /// </summary>
        public void AddEmail(string subject, string body, string fromAddress, string fromName, string to, string cc, string bcc, DateTime sent, IEnumerable<MailAttachment> attachments)
        {
            var item = new Email()
            {
                Subject = subject,
                Body = body,
                FromAddress = fromAddress,
                FromName = fromName,
                ToAddresses = to,
                CCAddresses = cc,
                BCCAddresses = bcc,
                Sent = sent,
                User = User
            };
            foreach (var attachment in attachments)
            {
                using (var stream = new MemoryStream())
                {
                    attachment.ContentStream.Position = 0;
                    attachment.ContentStream.CopyTo(stream);
                    var data = UploadFile(stream.ToArray());
                    if (data != null)
                    {
                        UploadedFiles.Add(data.ID);
                        item.Attachments.Add(new EmailAttachment() { FileName = attachment.Name, GUID = data.ID, CRC = data.CRC });
                    }
                }
            }
            context.Set<Email>().Add(item);
        }

        /// <summary>
        /// Deletes the e-mail with its attachments; their files are deleted on saving.
        /// </summary>
        public void DeleteEmail(Email item)
        {
            foreach (var attachment in item.Attachments.ToList())
            {
                if (attachment.GUID != null)
                {
                    FilesToDelete.Add(attachment.GUID.Value);
                }
                DeleteItem(attachment, context.Set<EmailAttachment>());
            }
            DeleteItem(item, context.Set<Email>());
        }

        /// <summary>
        /// The attachment's file; null when it has none.
        /// </summary>
        public byte[] SaveAttachment(EmailAttachment attachment)
        {
            if (attachment.GUID == null)
            {
                return null;
            }
            return DownloadFile(attachment.GUID.Value, attachment.CRC == null ? (uint?)null : (uint)attachment.CRC);
        }

        /// <summary>
        /// Writes the attachment's file to fileName; nothing when it has none.
        /// </summary>
        public void SaveAttachment(EmailAttachment attachment, string fileName)
        {
            if (attachment.GUID != null)
            {
                DownloadFile(attachment.GUID.Value, fileName, attachment.CRC == null ? (uint?)null : (uint)attachment.CRC);
            }
        }
        #endregion
    }
}
