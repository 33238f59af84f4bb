/*
 * VCard writes Mobile as CELL, Fax as FAX and Work as WORK.
 */
namespace CMS.Tools.Data
{
    public enum TelephoneNumberType
    {
        Work,
        Mobile,
        Fax
    }
}
