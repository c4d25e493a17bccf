using System;

namespace SMARTONEB.Bluetooth.Utils
{
    public static class ByteUtil
    {
        /// <summary>
        /// Turns hex text, two digits a byte (e.g. "AA05"), into its bytes.
        /// </summary>
        public static byte[] StringToByteArray(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }
    }
}
