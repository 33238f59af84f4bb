/*
 * Computes 32-bit CRC checksums of byte arrays through one shared CRC32 instance; the cached file
 * manager uses them to tag its local copies.
 */
using CMS.Tools.Security;

namespace CMS.Controllers.Files
{
    /// <summary>
    /// Provides methods to calculate CRC checksum
    /// </summary>
    public static class CRC
    {
        #region External calls

        /// <summary>
        /// Gets checksum of the byte array
        /// </summary>
        /// <param name="array">Byte array to calculate CRC checksum</param>
        public static uint GetChecksum(byte[] array)
        {
            return calculator.ComputeChecksum(array);
        }

        /// <summary>
        /// Created once when the type initializes; every call goes through this same instance.
        /// </summary>
        private static readonly CRC32 calculator = new CRC32();

        #endregion
    }
}
