/*
 * The one address kind; VCard writes every address as POSTAL regardless.
 */
namespace CMS.Tools.Data
{
    public enum AddressType
    {
        PostalAddress
    }
}
