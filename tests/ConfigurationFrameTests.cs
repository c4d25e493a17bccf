/*
 * Builds each configuration frame from parameters seeded by initParameters with a few fields
 * overwritten, then reads Get() and compares byte ranges at fixed offsets. Each frame's trailing
 * CRC-16 is then checked with Check16CRC. Every test follows the same order: init, set fields,
 * update the configuration, then Get. The operational test also clones a configuration and shows
 * that updating the copy leaves the original's frame unchanged.
 */
using System.Linq;
using SMARTONEB;
using Xunit;

namespace SMARTONEB.Tests
{
    // The frames the configuration classes build for programming and saving: length, command byte,
    // fields at their offsets (16-bit values high byte first) and the CRC-16 at the end.
    public class ConfigurationFrameTests
    {
        [Fact]
        public void Operational_frame_puts_each_field_at_its_offset()
        {
            cGeminiConfigParameters p = new cGeminiConfigParameters();
            p.initParameters();
            p.ContactNotNormalInterval = 0x0102;
            p.Interval2 = 0x0384;
            cOperationalConfiguration c = new cOperationalConfiguration();
            c.updateOperationalConfigParameters(p);
            byte[] f = c.Get();
            // Bytes 0..8 are the start byte 0xAA, length 41, command 0x42, then fields still at
            // their initParameters values.
            Assert.Equal(new byte[] { 0xAA, 41, 0x42, 1, 3, 60, 120, 10, 20 }, f.Take(9));
            // ContactNotNormalInterval 0x0102 sits at offsets 11..12, high byte first.
            Assert.Equal(new byte[] { 0x01, 0x02 }, f.Skip(11).Take(13 - 11));
            // Offsets 15..16 still hold the default 0x05A0, and Interval2 0x0384 follows at
            // 17..18.
            Assert.Equal(new byte[] { 0x05, 0xA0, 0x03, 0x84 }, f.Skip(15).Take(19 - 15));
            Assert.True(CRCFunctions.Check16CRC(f));
            // A clone updated with other parameters leaves the original's frame as it was.
            byte[] before = f.ToArray();
            cOperationalConfiguration copy = (cOperationalConfiguration)c.Clone();
            p.Interval1 = 0x0102;
            copy.updateOperationalConfigParameters(p);
            Assert.Equal(before, c.Get());
            // Interval1 0x0102 lands at offsets 15..16 of the copy, the slot where the original
            // keeps 0x05A0.
            Assert.Equal(new byte[] { 0x01, 0x02 }, copy.Get().Skip(15).Take(2));
        }

        [Fact]
        public void Motion_frames_of_both_families_carry_their_own_flag_byte()
        {
            cMotionCOLParameters b = new cMotionCOLParameters();
            b.initParameters();
            b.InMotionInterval = 300;
            b.MotionBitFlags = 0x30;
            b.MotionBitFlagsC = 0x55;
            cMotionCOLConfiguration mb = new cMotionCOLConfiguration();
            mb.updateMotionCOLConfigParameters(b);
            byte[] f = mb.Get();
            Assert.Equal(22, f.Length);
            // InMotionInterval 300 is 0x012C, at offsets 3..4; the bytes after it are
            // initParameters defaults.
            Assert.Equal(new byte[] { 0xAA, 22, 0x45, 0x01, 0x2C, 0xA8, 0xC0, 0x05, 0xA0 }, f.Take(9));
            // The B frame takes MotionBitFlags at offset 13; the 0x55 put in MotionBitFlagsC is
            // not among the checked bytes.
            Assert.Equal(0x30, f[13]);
            Assert.Equal(new byte[] { 0x00, 0xC8, 1 }, f.Skip(17).Take(20 - 17));
            Assert.True(CRCFunctions.Check16CRC(f));

            cS1CMotionCOLParameters c = new cS1CMotionCOLParameters();
            c.initParameters();
            c.MotionBitFlagsC = 0x4C;
            cS1CMotionCOLConfiguration mc = new cS1CMotionCOLConfiguration();
            mc.updateS1CMotionCOLConfigParameters(c);
            // The S1C frame puts MotionBitFlagsC at the same offset 13.
            Assert.Equal(0x4C, mc.Get()[13]);
            Assert.True(CRCFunctions.Check16CRC(mc.Get()));
        }

        [Fact]
        public void Accumulate_count_and_accelerometer_frames()
        {
            cAccumCountParameters a = new cAccumCountParameters();
            a.initParameters();
            a.Contact1AccumModulo = 0x0012;
            a.AccumTXRate = 600;
            a.VibInputSetup = 0x21;
            cAccumulateCountConfiguration ac = new cAccumulateCountConfiguration();
            ac.updateAccumCountConfigParameters(a);
            byte[] f = ac.Get();
            // Contact1AccumModulo 0x0012 sits at offsets 3..4, and 5..6 stay at the default
            // 0xFFFF.
            Assert.Equal(new byte[] { 0xAA, 22, 0x47, 0x00, 0x12, 0xFF, 0xFF }, f.Take(7));
            // AccumTXRate 600 is 0x0258, high byte first.
            Assert.Equal(new byte[] { 0x02, 0x58 }, f.Skip(11).Take(13 - 11));
            Assert.Equal(0x21, f[19]);
            Assert.True(CRCFunctions.Check16CRC(f));

            cSmartOneCAccelerometerParameters s = new cSmartOneCAccelerometerParameters();
            s.initParameters();
            cSmartOneCAccelerometerConfiguration sc = new cSmartOneCAccelerometerConfiguration();
            sc.updateSmartOneCAccelerationParameters(s);
            // The accelerometer frame has length 9 and command 0x23, followed by four bytes from
            // the initParameters defaults.
            Assert.Equal(new byte[] { 0xAA, 9, 0x23, 2, 8, 2, 0 }, sc.Get().Take(7));
            Assert.True(CRCFunctions.Check16CRC(sc.Get()));
        }
    }
}
