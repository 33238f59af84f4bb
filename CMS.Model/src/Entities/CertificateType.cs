namespace CMS.Model
{
    /// <summary>
    /// A kind of certificate.
    /// </summary>
    public class CertificateType : OptionBase
    {

    }
}
