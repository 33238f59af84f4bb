using System;
using System.Security.Cryptography;
using System.Text;

namespace CMS.Tools.Security
{
    /// <summary>
    /// Encrypts text to Base64 and back. For DES and TripleDES the key and the IV of the cipher
    /// are derived from the given key and IV texts (PBKDF2), so texts of any length serve; the
    /// same two texts decrypt what they encrypted.
    /// </summary>
    public class Encryption
    {
        readonly EncryptionType type;

        public Encryption(EncryptionType type)
        {
            this.type = type;
        }

        public string EncryptText(string text, string key, string iv)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            if (type != EncryptionType.Base64)
            {
                using (var algorithm = CreateAlgorithm(key, iv))
                {
                    bytes = algorithm.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length);
                }
            }

            return Convert.ToBase64String(bytes);
        }

        public string DecryptText(string text, string key, string iv)
        {
            var bytes = Convert.FromBase64String(text);
            if (type != EncryptionType.Base64)
            {
                using (var algorithm = CreateAlgorithm(key, iv))
                {
                    bytes = algorithm.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length);
                }
            }

            return Encoding.UTF8.GetString(bytes);
        }

        SymmetricAlgorithm CreateAlgorithm(string key, string iv)
        {
            SymmetricAlgorithm algorithm = type == EncryptionType.DES ? DES.Create() : TripleDES.Create();
            var keyLength = algorithm.KeySize / 8;
            var ivLength = algorithm.BlockSize / 8;
            var derived = Rfc2898DeriveBytes.Pbkdf2(key, Encoding.UTF8.GetBytes(iv), 10000, HashAlgorithmName.SHA256, keyLength + ivLength);
            algorithm.Key = derived[..keyLength];
            algorithm.IV = derived[keyLength..];
            return algorithm;
        }
    }
}
