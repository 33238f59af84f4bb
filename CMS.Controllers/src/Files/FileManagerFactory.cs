/*
 * Singleton that builds one file manager for the current database connection on the first read of
 * FileManager and reuses it until Reset is called. The connection's file server type selects an
 * FTP, web service or directory manager; for FTP the stored password is decrypted first. When the
 * file cache is enabled and its folder exists, the chosen manager is wrapped in a
 * CachedFileManager. Any read that cannot build a manager returns null and stores nothing, so the
 * next read tries again.
 */
using System;
using System.IO;
using CMS.Controllers.Configuration;
using CMS.Controllers.Configuration.Definitions;
using CMS.DB;
using CMS.Model;
using CMS.Tools.Security;

namespace CMS.Controllers.Files
{
    /// <summary>
    /// Represents a factory class that is used to create appropriate file manager
    /// </summary>
    public class FileManagerFactory
    {
        /// <summary>
        /// Passphrase and salt passed with the stored FTP password to TripleDES decryption.
        /// </summary>
        private const string hostPassphrase = "PASSPHRASE_PLACEHOLDER";
        private const string hostSaltvalue = "SALT_PLACEHOLDER";

        private IFileManager fileManager;

        #region Construction

        /// <summary>
        /// Creates a new instance of the FileManagerFactory class
        /// </summary>
        private FileManagerFactory()
        {
        }

        #endregion

        /// <summary>Gets the single instance of FileManagerFactory class</summary>
        public static FileManagerFactory Instance => instanceHolder.Value;

        /// <summary>
        /// Lazy builds the single instance on first access to Instance; the private constructor
        /// prevents any other instances.
        /// </summary>
        private static readonly Lazy<FileManagerFactory> instanceHolder = new Lazy<FileManagerFactory>(() => new FileManagerFactory());

        /// <summary>Resets the factory to create new file manager</summary>
        public void Reset()
        {
            // Detaches the old manager's event handlers and drops it, so the next read of
            // FileManager builds a new one from the connection current at that time.
            fileManager?.UnbindEvents();
            fileManager = null;
        }

        /// <summary>
        /// Gets the file manager for the current database connection
        /// </summary>
        public IFileManager FileManager
        {
            get
            {
                if (fileManager == null)
                {
                    DatabaseConnection current = Configuration.Definitions.Config.GetCurrentConnection();
                    // Without a current connection the getter returns null and leaves fileManager
                    // unset.
                    if (current == null)
                        return null;

                    // Caching needs all three: the setting turned on, a non-blank path and an
                    // existing folder; otherwise the plain manager is used.
                    bool cached = ProgramSettingsHelper.Settings.UseFileCache && !string.IsNullOrWhiteSpace(ProgramSettingsHelper.Settings.FileCachePath) && Directory.Exists(ProgramSettingsHelper.Settings.FileCachePath);

                    switch (current.FileServerType)
                    {
                        case FileServerType.FTP:
                            string password = current.FTPPassword;
                            // When the FTP password is empty, the connection's general password is
                            // used instead; if both are empty, null is returned.
                            if (string.IsNullOrEmpty(password))
                                password = current.Password; //hack for previous versions of the program

                            if (string.IsNullOrEmpty(password))
                                return null;

                            Encryption basicEncryption3DESKeyEncryption = new Encryption(EncryptionType.TripleDES);
                            // The stored password is decrypted before it is handed to the FTP
                            // manager.
                            string passwd = basicEncryption3DESKeyEncryption.DecryptText(password, hostPassphrase, hostSaltvalue);

                            fileManager = new FTPManager(current.FTPServer, current.FTPPort, current.FTPUser, passwd);
                            break;

                        case FileServerType.WebService:
                            fileManager = new WebServiceManager(current.WebServiceUri, current.WebServicePort);
                            break;

                        case FileServerType.Directory:
                            fileManager = new DirectoryManager(current.DirectoryPath);
                            break;
                    }

                    // A server type not matched by the switch leaves fileManager null, and the
                    // getter returns null.
                    if (cached && fileManager != null)
                        fileManager = new CachedFileManager(fileManager);
                }

                return fileManager;
            }
        }
    }
}
