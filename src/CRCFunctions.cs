/*
 * Computes and checks checksums for device frames: a 16-bit CRC processed least-significant bit
 * first, and a 24-bit CRC. Both start from all ones and are complemented at the end. The check
 * methods recompute the CRC over the frame without its trailing checksum bytes and compare it with
 * the checksum stored low byte first in those bytes.
 */
using System;
using System.Windows.Forms;

namespace SMARTONEB
{
    public static class CRCFunctions
    {
        /// <summary>
        /// A zero length returns 0 rather than the complemented preset.
        /// </summary>
        public static ushort crc16_lsb(byte[] pData, ushort length)
        {
            byte i;
            ushort crc = 0xFFFF;
            ushort Dummy; 
            crc = 0xFFFF;                                                   /* Pre-load to "-1" */
            if (length == 0)                                                /* Avoid trying to do zero length data */
            {return 0;}
            for (i = 0; i < length; i++)
            {
                Dummy = Convert.ToUInt16(0x00FF & pData[i]);
                crc = Convert.ToUInt16(crc ^ Dummy);                              /* XOR with MS byte of crc -LSB first */
                for (int j = 8; j > 0; j--)
                {
                    if ((crc & Convert.ToUInt16(1)) != 0)                  /* If the LSB data is a '1' */
                        crc = Convert.ToUInt16((crc >> 1) ^ Convert.ToUInt16(33800));    /* Shift right and XOR */
                    else                       /* Else if the LSB data is a '0' */
                        crc = Convert.ToUInt16(crc >> 1);                             /* Just shift right */
                }
            }
            // Callers store the result low byte first, which is the order Check16CRC reads back.
            crc = Convert.ToUInt16(~crc & 0xFFFF);
            return crc;
        }
        /// <summary>
        /// Only the low six bits of the first byte take part; a zero length returns 0.
        /// </summary>
        public static uint CalcCRC24(byte[] pData, ushort length)
        {
            uint crc24 = 0xFFFFFF;
            int count;
            uint Dummy;
            float fcount;
            if (length == 0)
                return 0;
            for (count = 0; count < length; count++)
            {
                Dummy = pData[count];
                if (count == 0)
                    Dummy = (uint)(pData[count] & 0x3F);
                // Each byte is XORed into bits 16 to 23, the top byte of the 24-bit register,
                // before its eight shift steps.
                crc24 ^= Dummy << 16;
                fcount = 0;
                do
                {
                    fcount++;
                    crc24 <<= 1;
                    if ((crc24 & 0x1000000) > 0)
                        crc24 = (crc24 ^ 0x6D142D7);
                }
                while (!(fcount > 7));
            }
            // Complements the register and keeps only its low 24 bits.
            crc24 = ~crc24 & 0x00FFFFFF;
            return crc24;
        }
        public static bool Check16CRC(byte[] buffer)
        {
            // Byte 1 holds the whole frame length, CRC included; for example, buffer[1] = 22
            // checks bytes 0 to 19 against byte 20 (low) and byte 21 (high). A length below 2
            // makes Convert.ToUInt16 throw OverflowException.
            ushort numBytes = buffer[1];
            ushort calculatedCRC = crc16_lsb(buffer, Convert.ToUInt16(numBytes - 2));
            ushort printedCRC = Convert.ToUInt16(buffer[buffer[1] - 1] << 8);
            printedCRC += Convert.ToUInt16(buffer[buffer[1] - 2]);
            if (calculatedCRC == printedCRC)
                return true;
            else
                return false;
        }
        public static bool Check24CRC(byte[] buffer, int length)
        {
            // For a length of 10, bytes 0 to 6 are checked against bytes 7 (low), 8 and 9 (high).
            uint calculatedCRC = CalcCRC24(buffer, Convert.ToUInt16(length - 3));
            uint printedCRC = Convert.ToUInt32(buffer[length - 1] << 16);
            printedCRC += Convert.ToUInt32(buffer[length - 2] << 8);
            printedCRC += buffer[length - 3];
            if (calculatedCRC == printedCRC)
                return true;
            else
                return false;
        }
    }
}
