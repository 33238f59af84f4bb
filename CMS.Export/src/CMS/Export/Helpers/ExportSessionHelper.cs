/*
 * Saves and loads the export session as XML in the user's temp folder, with the password protected
 * through Windows DPAPI for the current user. WriteSession protects and then serializes;
 * ReadSession deserializes and then unprotects. ReadSession returns null whenever the file is
 * missing or any step fails, and callers treat that as no session.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace CMS.Export.Helpers
{
    static class ExportSessionHelper
    {
        private static string SessionFileName => Path.GetTempPath() + "CMSExportSession.bin";

        /// <summary>
        /// Changes the Password of the passed session in place to the protected text.
        /// FileMode.Create overwrites an earlier session file.
        /// </summary>
        public static void WriteSession(ExportSession session)
        {
            session.Password = ProtectPassword(session.Password);
            using (Stream stream = File.Open(SessionFileName, FileMode.Create))
            {
                var objectSerializer = new XmlSerializer(typeof(ExportSession));
                objectSerializer.Serialize(stream, session);
            }
        }

        public static ExportSession ReadSession()
        {
            if (!File.Exists(SessionFileName))
                return null;

            // Bad XML, an unparseable date or a password protected under another Windows account
            // all end in the empty catch and return null.
            try
            {
                using (Stream openFileStream = File.Open(SessionFileName, FileMode.Open))
                {
                    var objectSerializer = new XmlSerializer(typeof(ExportSession));

                    var session = (ExportSession)objectSerializer.Deserialize(openFileStream);

                    session.Password = UnprotectPassword(session.Password);
                    return session;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// A null or empty password is stored as empty text, so Protect and Unprotect are never
        /// called on it. CurrentUser scope means only the same Windows account can read the value
        /// back.
        /// </summary>
        private static string ProtectPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
                return "";

            var data = ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        private static string UnprotectPassword(string protectedPassword)
        {
            if (string.IsNullOrEmpty(protectedPassword))
                return "";

            var data = ProtectedData.Unprotect(Convert.FromBase64String(protectedPassword), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(data);
        }
    }
}
