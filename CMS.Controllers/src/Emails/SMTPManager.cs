using System;
using System.Net;
using System.Net.Mail;
using CMS.DB;
using CMS.Tools.Net;
using CMS.Tools.Security;

namespace CMS.Controllers.Emails
{
    /// <summary>
    /// Generates emails using SMTP
    /// </summary>
    public class SMTPManager
    {
        /// <summary>
        /// the database connection
        /// </summary>
        private readonly DatabaseConnection connection;

        /// <summary>
        /// Occurs when an error has occurred in the processing
        /// </summary>
        public event EventHandler<System.IO.ErrorEventArgs> Error;

        /// <summary>
        /// Initializes a new instance of the class
        /// </summary>
        /// <param name="connection">the database connection</param>
        public SMTPManager(DatabaseConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Gets a value indicating whether sending mails is possible
        /// </summary>
        public bool CanTrySendMail => !string.IsNullOrWhiteSpace(connection.SMTPUser) && !string.IsNullOrWhiteSpace(connection.SMTPServer) &&
                                      !string.IsNullOrWhiteSpace(connection.SMTPPassword);

        /// <summary>
        /// Sends e-mail message
        /// </summary>
        /// <param name="config">the mail configuration</param>
        public bool SendMail(EmailConfig config)
        {
            var mailmessage = new MailMessage();

            // Every failure, including a bad address format or a send error, is reported through
            // Error and turns into a false result instead of an exception.
            try
            {
                // Set the from address
                mailmessage.From = new MailAddress(config.From.Trim());
                // The second assignment replaces the first, so the display name is used only when
                // FromName has content.
                mailmessage.From = string.IsNullOrWhiteSpace(config.FromName) ? new MailAddress(config.From.Trim()) : new MailAddress(config.From.Trim(), config.FromName);

                if (!string.IsNullOrWhiteSpace(config.ReplyAddress))
                {
                    // The reply address reuses the sender's display name rather than a name of its
                    // own.
                    if (string.IsNullOrWhiteSpace(config.FromName)) mailmessage.ReplyToList.Add(new MailAddress(config.ReplyAddress.Trim()));
                    else mailmessage.ReplyToList.Add(new MailAddress(config.ReplyAddress.Trim(), config.FromName));
                }

                // Add to addresses
                foreach (var address in config.To)
                    if (!string.IsNullOrEmpty(address)) mailmessage.To.Add(address);

                // Add addresses to the CC collection
                if (config.CC != null)
                    foreach (var address in config.CC)
                        if (!string.IsNullOrEmpty(address)) mailmessage.CC.Add(address);

                // Add addresses to the BCC collection
                if (config.BCC != null)
                    foreach (var address in config.BCC)
                        if (!string.IsNullOrEmpty(address)) mailmessage.Bcc.Add(address);

                // Set the subject
                if (!string.IsNullOrWhiteSpace(config.Subject)) mailmessage.Subject = config.Subject.Trim();

                mailmessage.Body = config.Body;
                mailmessage.IsBodyHtml = config.BodyIsHTML;
                mailmessage.Priority = config.Priority;
                mailmessage.DeliveryNotificationOptions = config.Options;

                // Add the attachments
                if (config.Attachments != null)
                    foreach (MailAttachment attachment in config.Attachments)
                    {
                        // Rewinding lets the same attachment stream be sent again after an earlier
                        // send has read it to the end.
                        attachment.ContentStream.Position = 0;
                        mailmessage.Attachments.Add(attachment);
                    }

                // Set the values
                using var smtp = new SmtpClient(connection.SMTPServer)
                {
                    Port = connection.SMTPPort
                };
                // Any protocol other than None turns on SSL; SSL3 leaves the protocol to the system
                // (SSL 3.0 itself is broken and refused), TLS12 pins it, others keep the current
                // process setting.
                if (connection.SMTPEncryption != MailEncryptionProtocol.None)
                {
                    smtp.EnableSsl = true;
                    // This sets the protocol process-wide through ServicePointManager, so it
                    // affects every later connection in the application, not just this client.
                    if (connection.SMTPEncryption == MailEncryptionProtocol.SSL3) ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
                    else if (connection.SMTPEncryption == MailEncryptionProtocol.TLS12) ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                }

                smtp.UseDefaultCredentials = false;
                // An empty or blank stored password gives a null password in the credential.
                smtp.Credentials = new NetworkCredential(connection.SMTPUser, GetPassword(connection.SMTPPassword));

                smtp.Send(mailmessage);
                return true;
            }
            catch (Exception ex)
            {
                OnError(ex);
                return false;
            }
        }

        /// <summary>
        /// Checks the SMPT connection from a DB connection
        /// </summary>
        public bool CheckConnection()
        {
            try
            {
                // Failures are wrapped with a localized heading so the event carries a readable
                // message; only the inner message text is kept.
                return SMTPHelper.ValidateCredentials(connection.SMTPUser, GetPassword(connection.SMTPPassword),
                    connection.SMTPServer, connection.SMTPPort, connection.SMTPEncryption != MailEncryptionProtocol.None);
            }
            catch (Exception ex)
            {
                OnError(new ApplicationException(CMS.ResX.CMS.CheckingServerConnections + ":" + Environment.NewLine + ex.Message));
            }
            return false;
        }

        /// <summary>
        /// Raises the Error event
        /// </summary>
        /// <param name="ex">the exception</param>
        private void OnError(Exception ex) => Error?.Invoke(this, new System.IO.ErrorEventArgs(ex));

        /// <summary>
        /// Gets the password
        /// </summary>
        /// <param name="encrypted">the encrypted password</param>
        private static string GetPassword(string encrypted)
        {
            // Blank input returns null without attempting decryption.
            if (string.IsNullOrWhiteSpace(encrypted)) return null;
            var encryption = new Encryption(EncryptionType.Base64);
            return encryption.DecryptText(encrypted, "<encryption-key>", "<encryption-iv>");
        }
    }
}
