using System;
using System.Security.Cryptography;
using System.Text;

namespace CMS.Tools.Security
{
    /// <summary>
    /// Password hashes as stored in the users table: Base64 of the SHA-256 of the password's UTF-8
    /// bytes, so the same password always gives the same hash.
    /// </summary>
    public static class PasswordHelper
    {
        public static string GetPasswordHash(string password)
        {
            return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(password)));
        }
    }
}
