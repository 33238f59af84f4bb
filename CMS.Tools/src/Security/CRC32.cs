/*
 * Fills a 256-entry table once in the constructor and uses it in ComputeChecksum to fold in one
 * byte per step.
 */
namespace CMS.Tools.Security
{
    /// <summary>
    /// CRC-32 checksum (IEEE 802.3 polynomial, as in zip and PNG).
    /// </summary>
    public class CRC32
    {
        readonly uint[] table = new uint[256];

        public CRC32()
        {
            for (uint i = 0; i < 256; i++)
            {
                var value = i;
                for (var bit = 0; bit < 8; bit++)
                {
                    value = (value & 1) != 0 ? (value >> 1) ^ 0xEDB88320 : value >> 1;
                }

                table[i] = value;
            }
        }

        public uint ComputeChecksum(byte[] bytes)
        {
            // Starts with all bits set and inverts at the end, so an empty array gives 0.
            var crc = 0xFFFFFFFF;
            foreach (var b in bytes)
            {
                crc = (crc >> 8) ^ table[(crc ^ b) & 0xFF];
            }

            return ~crc;
        }
    }
}
