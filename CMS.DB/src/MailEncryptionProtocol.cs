namespace CMS.DB
{
    /// <summary>
    /// The encryption used for the SMTP server of a connection.
    /// </summary>
    public enum MailEncryptionProtocol
    {
        None,
        SSL,
        SSL3,
        TLS,
        TLS12
    }
}
