namespace CMS.DB
{
    /// <summary>
    /// Where the files of a connection (attachments, photos, drawings) are stored.
    /// </summary>
    public enum FileServerType
    {
        FTP,
        WebService,
        Directory
    }
}
