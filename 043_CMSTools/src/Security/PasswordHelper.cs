using System;
using System.Security.Cryptography;

namespace CMS.Tools.Security
{
    /// <summary>
    /// Salted password hashes (PBKDF2 with SHA-256), stored as Base64 of salt and hash.
    /// </summary>
    public static class PasswordHelper
    {
        const int SaltLength = 16;
        const int HashLength = 32;
        const int Iterations = 100000;

        /// <summary>
        /// A new hash of the password; each call uses a new salt, so compare with
        /// <see cref="VerifyPassword"/>, not with another hash.
        /// </summary>
        public static string GetPasswordHash(string password)
        {
            var salt = RandomNumberGenerator.GetBytes(SaltLength);
            var hash = Rfc2898DeriveBytes.Pbkdf2(password, salt, Iterations, HashAlgorithmName.SHA256, HashLength);
            return Convert.ToBase64String([.. salt, .. hash]);
        }

        /// <summary>
        /// True when the password is the one the stored hash was made from.
        /// </summary>
        public static bool VerifyPassword(string password, string passwordHash)
        {
            if (string.IsNullOrEmpty(passwordHash))
            {
                return false;
            }

            var stored = Convert.FromBase64String(passwordHash);
            var hash = Rfc2898DeriveBytes.Pbkdf2(password, stored[..SaltLength], Iterations, HashAlgorithmName.SHA256, HashLength);
            return CryptographicOperations.FixedTimeEquals(hash, stored[SaltLength..]);
        }
    }
}
