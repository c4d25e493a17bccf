namespace SMARTONEB.Bluetooth.Utils
{
    public static class Crc32
    {
        /// <summary>
        /// Standard CRC-32 (IEEE 802.3, as zip uses): reflected polynomial 0xEDB88320, initial
        /// value and final XOR 0xFFFFFFFF.
        /// </summary>
        public static uint Compute(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int j = 0; j < 8; j++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }
    }
}
