#region

using System.IO;

#endregion

namespace FWUpgrade
{
    /// <summary>
    /// Ethernet CRC-32 (polynomial 0x04C11DB7, register shifted left, each byte fed from its low
    /// bit, no final inversion). The running value is passed in, so a calculation can be seeded
    /// and continued.
    /// </summary>
    public static class CRC32
    {
        private const uint ethernet_polynomial = 0x04C11DB7;

        /// <summary>
        /// Fold one byte into the CRC
        /// </summary>
        /// <param name="crc"></param>
        /// <param name="octet"></param>
        /// <returns></returns>
        private static uint calculate_ether_crc32(uint crc, byte octet)
        {
            for (int bit = 0; bit < 8; bit++, octet >>= 1)
            {
                if (((crc >> 31) ^ (uint)(octet & 1)) != 0)
                {
                    crc = (crc << 1) ^ ethernet_polynomial;
                }
                else
                {
                    crc = crc << 1;
                }
            }
            return crc;
        }

        /// <summary>
        /// Fold a 32-bit value into the CRC, low byte first
        /// </summary>
        /// <param name="crc"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static uint calculate_ether_crc32(uint crc, uint value)
        {
            for (int i = 0; i < 4; i++)
            {
                crc = calculate_ether_crc32(crc, (byte)(value >> (8 * i)));
            }
            return crc;
        }

        /// <summary>
        /// Fold the stream into the CRC, from its current position to its end
        /// </summary>
        /// <param name="crc"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static uint calculate_ether_crc32(uint crc, Stream stream)
        {
            byte[] buffer = new byte[16 * 1024];
            int n;
            while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < n; i++)
                {
                    crc = calculate_ether_crc32(crc, buffer[i]);
                }
            }
            return crc;
        }
    }
}
