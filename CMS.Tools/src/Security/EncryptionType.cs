namespace CMS.Tools.Security
{
    public enum EncryptionType
    {
        /// <summary>
        /// Base64 text only: no key, nothing secret.
        /// </summary>
        Base64,

        DES,

        TripleDES
    }
}
