/*
 * Checks both CRC helpers: Check16CRC on a complete five-byte frame, and CalcCRC24 with Check24CRC
 * on a 98-byte record.
 */
using SMARTONEB;
using Xunit;

namespace SMARTONEB.Tests
{
    public class CrcTests
    {
        [Fact]
        public void Check16CRC_accepts_the_esn_query_and_refuses_it_with_one_byte_changed()
        {
            byte[] esnQuery = { 0xAA, 0x05, 0x01, 0x50, 0xD5 };
            Assert.True(CRCFunctions.Check16CRC(esnQuery));
            // Changing the command byte without recomputing the CRC must make the check fail.
            esnQuery[2] = 0x02;
            Assert.False(CRCFunctions.Check16CRC(esnQuery));
        }

        [Fact]
        public void Check24CRC_checks_the_three_trailing_bytes_written_by_CalcCRC24()
        {
            byte[] record = new byte[98];
            record[0] = 0xAC;
            for (int i = 1; i < 95; i++) record[i] = (byte)(i * 7);
            uint crc = CRCFunctions.CalcCRC24(record, 95);
            // The CRC over bytes 0..94 is stored low byte first at 95..97.
            record[95] = (byte)crc; record[96] = (byte)(crc >> 8); record[97] = (byte)(crc >> 16);
            Assert.True(CRCFunctions.Check24CRC(record, 98));
            // This flips one bit at offset 40, inside the range the CRC covers.
            record[40] ^= 0x01;
            Assert.False(CRCFunctions.Check24CRC(record, 98));
        }
    }
}
