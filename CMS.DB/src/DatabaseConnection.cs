namespace CMS.DB
{
    /// <summary>
    /// One configured connection: the database, and the file, SMTP and licence servers that go
    /// with it.
    /// </summary>
    public class DatabaseConnection
    {
        /// <summary>
        /// Gets or sets the name the connection is chosen by.
        /// </summary>
        public string Name { get; set; }

        public DatabaseType DatabaseType { get; set; }

        /// <summary>
        /// Gets or sets the database: its name on a server, or its path for a file database.
        /// </summary>
        public string Database { get; set; }

        public string Server { get; set; }

        public int? Port { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public bool? UseFileServer { get; set; }

        public FileServerType FileServerType { get; set; }

        public string FTPServer { get; set; }

        public int FTPPort { get; set; }

        public string FTPUser { get; set; }

        public string FTPPassword { get; set; }

        public string WebServiceUri { get; set; }

        public int WebServicePort { get; set; }

        public string DirectoryPath { get; set; }

        public bool? UseSMTPServer { get; set; }

        public string SMTPServer { get; set; }

        public int SMTPPort { get; set; }

        public string SMTPUser { get; set; }

        public string SMTPPassword { get; set; }

        public MailEncryptionProtocol SMTPEncryption { get; set; }

        /// <summary>
        /// Gets or sets the address the e-mails of the suite are sent from.
        /// </summary>
        public string EmailAddress { get; set; }

        /// <summary>
        /// Gets or sets the address of the licence server.
        /// </summary>
        public string LicenseServer { get; set; }
    }
}
