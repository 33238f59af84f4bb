/*
 * Converts text to and from a compact Base64 DES ciphertext using a fixed key and IV held as
 * Base64 constants. Encryption Base64-encodes the UTF-8 bytes, writes them as one line through a
 * DES CryptoStream with ANSI X9.23 padding, and Base64-encodes the result with trailing '='
 * removed. Decryption restores the padding and reverses each step, so EncryptText and DecryptText
 * only work as a pair.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CMS.Export.Helpers
{
    static class SimpleEncryption
    {
        private const string key = "YOUR_BASE64_DES_KEY";
        private const string iv = "YOUR_BASE64_DES_IV";        

        public static string EncryptText(string plainText)
        {
            // empty strings don't need to be encrypted
            if (string.IsNullOrEmpty(plainText))
                return "";

            byte[] encryptedMessage = null;
            using (var stream = new MemoryStream())
            {
                byte[] plainMessage = Encoding.UTF8.GetBytes(plainText);
                EncryptStream(stream, plainMessage, Convert.FromBase64String(key), Convert.FromBase64String(iv));
                // Disposing the CryptoStream inside EncryptStream also closes this MemoryStream,
                // but ToArray still returns its contents after it is closed.
                encryptedMessage = stream.ToArray();
            }
            // Removing '=' shortens the text, and DecryptText must add it back before decoding.
            return Convert.ToBase64String(encryptedMessage).TrimEnd('=');
        }

        // based on examples at http://msdn.microsoft.com/en-us/library/system.security.cryptography.symmetricalgorithm.key.aspx
        private static void EncryptStream(
            Stream /*This is where the ciphertext is written*/ stream, 
            byte[] plainMessage, byte[] key, byte[] iv)
        {
            // DES requires the key and IV to be 8 bytes each; other lengths make CreateEncryptor
            // throw.
            var des = new DESCryptoServiceProvider
            {
                Padding = PaddingMode.ANSIX923
            };
            if (!stream.CanWrite)
            {
                throw new IOException("The stream does not support reading.");
            }

            var e = des.CreateEncryptor(key, iv);

            // Disposing the CryptoStream flushes the final padded block into the target stream
            // before the caller reads it.
            using (var cs = new CryptoStream(stream, e, CryptoStreamMode.Write))
            {
                using (var sw = new StreamWriter(cs))
                {
                    // WriteLine puts a newline after the Base64 text, so the plaintext inside the
                    // cipher is exactly one line, which DecryptStream reads back with ReadLine.
                    sw.WriteLine(Convert.ToBase64String(plainMessage));
                }
            }
        }

        public static string DecryptText(string encryptedText)
        {
            // Aufgrund des fehlenden '=' im Export kann die Zeichenkette nicht nach Base64 konvertiert werden
            if (string.IsNullOrEmpty(encryptedText))
                return "";
            // Pads the text to a multiple of four to undo the trim in EncryptText, so a
            // 22-character input gets two '=' and reaches 24.
            while (encryptedText.Length % 4 != 0)
                encryptedText += "=";

            using (var stream = new MemoryStream(Convert.FromBase64String(encryptedText)))
            {
                //Decrypt the string and return it.
                byte[] encryptedMessage = DecryptStream(stream, Convert.FromBase64String(key), Convert.FromBase64String(iv));
                var plainText = Encoding.UTF8.GetString(encryptedMessage);
                // NUL characters are stripped from the decoded text before it is returned.
                return plainText.Replace(Convert.ToChar(0).ToString(), "");
            }
        }

        private static byte[] DecryptStream(Stream stream, byte[] key, byte[] iv)
        {
            var des = new DESCryptoServiceProvider
            {
                Padding = PaddingMode.ANSIX923
            };
            if (!stream.CanRead)
            {
                throw new IOException("The stream does not support reading.");
            }

            var d = des.CreateDecryptor(key, iv);

            using (var cs = new CryptoStream(stream, d, CryptoStreamMode.Read))
            {
                using (var sw = new StreamReader(cs))
                {
                    // Reads only the first line, the Base64 text written by EncryptStream, and
                    // decodes it back to the original UTF-8 bytes.
                    var cipherString = sw.ReadLine();
                    return Convert.FromBase64String(cipherString);
                }
            }

        }
    }
}
