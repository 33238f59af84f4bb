/*
 * Tests the security helpers: password hashes are repeatable and case-sensitive, every encryption
 * type decrypts what it encrypted, and CRC32 gives the expected checksum for a fixed input.
 */
using CMS.Tools.Security;
using System.Text;
using Xunit;

namespace CMS.Tests.Tools
{
	public class SecurityTests
	{
		[Fact]
		public void PasswordHashVerifiesTheRightPasswordOnly()
		{
			var hash = PasswordHelper.GetPasswordHash("admin");

			// The same password always gives the same hash, so hashes can be compared directly,
			// while a change in case gives a different hash.
			Assert.Equal(hash, PasswordHelper.GetPasswordHash("admin"));
			Assert.NotEqual(hash, PasswordHelper.GetPasswordHash("Admin"));
		}

		// The key and IV texts as the licence, mail and file-server code pass them.
		[Theory]
		[InlineData(EncryptionType.DES)]
		[InlineData(EncryptionType.TripleDES)]
		[InlineData(EncryptionType.Base64)]
		public void EncryptionRoundTrips(EncryptionType type)
		{
			// Quotes and a non-ASCII letter make the round trip cover text encoding, not just
			// plain letters.
			const string text = "{\"Company\":\"Bau GmbH\",\"Code\":\"Zürich 42\"}";
			var encryption = new Encryption(type);

			var encrypted = encryption.EncryptText(text, "ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_IV_PLACEHOLDER");

			Assert.NotEqual(text, encrypted);
			Assert.Equal(text, new Encryption(type).DecryptText(encrypted, "ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_IV_PLACEHOLDER"));
			// Base64 encoding has no IV, so only the two ciphers are checked for changing their
			// output when the IV changes.
			if (type != EncryptionType.Base64)
			{
				Assert.NotEqual(encrypted, encryption.EncryptText(text, "ENCRYPTION_KEY_PLACEHOLDER", "another IV"));
			}
		}

		[Fact]
		public void CRC32OfKnownInput()
		{
			// The input is the ASCII bytes of the nine digits, and the expected checksum is an
			// unsigned 32-bit value.
			Assert.Equal(0xCBF43926u, new CRC32().ComputeChecksum(Encoding.ASCII.GetBytes("123456789")));
		}
	}
}
