using System;

namespace SMARTONEB
{
    /// <summary>
    /// Motion, COL & SOl/SOV configuration structure (SmartOneB)
    /// </summary>
    public class cMotionCOLConfiguration : ICloneable
    {
        ///<summary>
        ///<para>Implements a structure/array containing the Motion, COL and SOLO/SOV structure</para>
        /// <para>Construct of 22 byte sequence</para> 
        ///<para>WORD This field is a 16 bit CRC2 checksum from low to high order bytes. Based on the standard CRC16 algorithm and will not include this field in the calculation.</para>
        ///</summary>
        public void updateMotionCOLConfigParameters(cMotionCOLParameters Parameters)
        {
            // Every write below happens under the frame's own lock, so a concurrent Get on this
            // instance waits until the frame, CRC included, is complete.
            lock (motionCOLConfiguration)
            {
                motionCOLConfiguration[0] = Parameters.Preamble;
                motionCOLConfiguration[1] = Parameters.LengthOfCommand;
                motionCOLConfiguration[2] = Parameters.Command;
                // The 16-bit fields go big-endian: high byte first, then low. For example, an
                // InMotionInterval of 300 (0x012C) gives byte 3 = 0x01 and byte 4 = 0x2C.
                motionCOLConfiguration[3] = Convert.ToByte((Parameters.InMotionInterval >> 8) & 0xFF);
                motionCOLConfiguration[4] = Convert.ToByte((Parameters.InMotionInterval) & 0xFF);
                motionCOLConfiguration[5] = Convert.ToByte((Parameters.StatisticsInterval >> 8) & 0xFF);
                motionCOLConfiguration[6] = Convert.ToByte((Parameters.StatisticsInterval) & 0xFF);
                motionCOLConfiguration[7] = Convert.ToByte((Parameters.ReplaceBatteryInterval >> 8) & 0xFF);
                motionCOLConfiguration[8] = Convert.ToByte((Parameters.ReplaceBatteryInterval) & 0xFF);
                motionCOLConfiguration[9] = Convert.ToByte((Parameters.InCOLSOLVInterval >> 8) & 0xFF);
                motionCOLConfiguration[10] = Convert.ToByte((Parameters.InCOLSOLVInterval) & 0xFF);
                motionCOLConfiguration[11] = Convert.ToByte((Parameters.InCOLSOVInterval >> 8) & 0xFF);
                motionCOLConfiguration[12] = Convert.ToByte((Parameters.InCOLSOVInterval) & 0xFF);
                motionCOLConfiguration[13] = Parameters.MotionBitFlags;
                motionCOLConfiguration[14] = Parameters.Attack;
                motionCOLConfiguration[15] = Parameters.Decay;
                motionCOLConfiguration[16] = Parameters.MotionSquareSize;
                motionCOLConfiguration[17] = Convert.ToByte((Parameters.COLSquareSize >> 8) & 0xFF);
                motionCOLConfiguration[18] = Convert.ToByte((Parameters.COLSquareSize) & 0xFF);
                motionCOLConfiguration[19] = Parameters.TXTimesHighPriority;
                // The CRC covers LengthOfCommand - 2 bytes from offset 0, preamble included. With
                // a LengthOfCommand of 22, that is bytes 0..19. LengthOfCommand must match the
                // 22-byte buffer, or the CRC lands on the wrong bytes.
                int crc = CRCFunctions.crc16_lsb(motionCOLConfiguration, Convert.ToUInt16(Parameters.LengthOfCommand - 2));
                // Unlike the data fields, the CRC is stored low byte first, which is the order
                // Check16CRC reads it back in.
                motionCOLConfiguration[20] = Convert.ToByte(crc & 0x00FF);
                motionCOLConfiguration[21] = Convert.ToByte((crc >> 8) & 0x00FF);
            }
        }
        /// <summary>
        /// This returns the live internal array, not a copy. The lock only covers taking the
        /// reference, so the caller may see a later update.
        /// </summary>
        public byte[] Get()
        {
            lock (motionCOLConfiguration)
            {
                return motionCOLConfiguration;
            }

        }
        /// <summary>
        /// The clone gets its own byte array (and so its own lock), so updating it leaves the
        /// source instance's frame.
        /// </summary>
        public object Clone()
        {
            cMotionCOLConfiguration copy = (cMotionCOLConfiguration)this.MemberwiseClone();
            copy.motionCOLConfiguration = (byte[])motionCOLConfiguration.Clone();
            return copy;
        }
        private byte[] motionCOLConfiguration = new byte[22];
    }
    /// <summary>
    /// Motion/COL/SOL/SOV /C structure (CM Mode)
    /// </summary>
    public class cS1CMotionCOLConfiguration : ICloneable
    {
        ///<summary>
        ///<para>Implements a structure/array containing the Motion, COL and SOLO/SOV /C structure</para>
        /// <para>Construct of 22 byte sequence</para> 
        ///<para>WORD This field is a 16 bit CRC2 checksum from low to high order bytes. Based on the standard CRC16 algorithm and will not include this field in the calculation.</para>
        ///</summary>
        public void updateS1CMotionCOLConfigParameters(cS1CMotionCOLParameters Parameters)
        {
            // This frame has the same 22-byte layout as the SmartOneB frame. Only byte 13 comes
            // from MotionBitFlagsC.
            lock (s1CmotionCOLConfiguration)
            {
                s1CmotionCOLConfiguration[0] = Parameters.Preamble;
                s1CmotionCOLConfiguration[1] = Parameters.LengthOfCommand;
                s1CmotionCOLConfiguration[2] = Parameters.Command;
                s1CmotionCOLConfiguration[3] = Convert.ToByte((Parameters.InMotionInterval >> 8) & 0xFF);
                s1CmotionCOLConfiguration[4] = Convert.ToByte((Parameters.InMotionInterval) & 0xFF);
                s1CmotionCOLConfiguration[5] = Convert.ToByte((Parameters.StatisticsInterval >> 8) & 0xFF);
                s1CmotionCOLConfiguration[6] = Convert.ToByte((Parameters.StatisticsInterval) & 0xFF);
                s1CmotionCOLConfiguration[7] = Convert.ToByte((Parameters.ReplaceBatteryInterval >> 8) & 0xFF);
                s1CmotionCOLConfiguration[8] = Convert.ToByte((Parameters.ReplaceBatteryInterval) & 0xFF);
                s1CmotionCOLConfiguration[9] = Convert.ToByte((Parameters.InCOLSOLVInterval >> 8) & 0xFF);
                s1CmotionCOLConfiguration[10] = Convert.ToByte((Parameters.InCOLSOLVInterval) & 0xFF);
                s1CmotionCOLConfiguration[11] = Convert.ToByte((Parameters.InCOLSOVInterval >> 8) & 0xFF);
                s1CmotionCOLConfiguration[12] = Convert.ToByte((Parameters.InCOLSOVInterval) & 0xFF);
                s1CmotionCOLConfiguration[13] = Parameters.MotionBitFlagsC;
                s1CmotionCOLConfiguration[14] = Parameters.Attack;
                s1CmotionCOLConfiguration[15] = Parameters.Decay;
                s1CmotionCOLConfiguration[16] = Parameters.MotionSquareSize;
                s1CmotionCOLConfiguration[17] = Convert.ToByte((Parameters.COLSquareSize >> 8) & 0xFF);
                s1CmotionCOLConfiguration[18] = Convert.ToByte((Parameters.COLSquareSize) & 0xFF);
                s1CmotionCOLConfiguration[19] = Parameters.TXTimesHighPriority;
                // For the 22-byte frame this covers bytes 0..19, and the CRC is written to 20..21
                // low byte first.
                int crc = CRCFunctions.crc16_lsb(s1CmotionCOLConfiguration, Convert.ToUInt16(Parameters.LengthOfCommand - 2));
                s1CmotionCOLConfiguration[20] = Convert.ToByte(crc & 0x00FF);
                s1CmotionCOLConfiguration[21] = Convert.ToByte((crc >> 8) & 0x00FF);
            }
        }
        /// <summary>
        /// This returns the shared internal buffer, not a snapshot.
        /// </summary>
        public byte[] Get()
        {
            lock (s1CmotionCOLConfiguration)
            {
                return s1CmotionCOLConfiguration;
            }

        }
        public object Clone()
        {
            // The copy gets its own buffer, so updating it leaves the original's frame.
            cS1CMotionCOLConfiguration copy = (cS1CMotionCOLConfiguration)this.MemberwiseClone();
            copy.s1CmotionCOLConfiguration = (byte[])s1CmotionCOLConfiguration.Clone();
            return copy;
        }
        private byte[] s1CmotionCOLConfiguration = new byte[22];
    }
    /// <summary>
    /// Accelerometer configuration (SmartOneC)
    /// </summary>
    public class cSmartOneCAccelerometerConfiguration : ICloneable
    {
        ///<summary>
        ///<para>Implements a structure/array containing the Accelerometer structure</para>
        /// <para>Construct of 9 byte sequence</para> 
        ///<para>WORD This field is a 16 bit CRC2 checksum from low to high order bytes. Based on the standard CRC16 algorithm and will not include this field in the calculation.</para>
        ///</summary>
        public void updateSmartOneCAccelerationParameters(cSmartOneCAccelerometerParameters Parameters)
        {
            lock (smartOneCAccelerometerConfiguration)
            {
                GeneralLogWrite LogWriteInstance = GeneralLogWrite.getInstance();

                smartOneCAccelerometerConfiguration[0] = Parameters.Preamble;
                smartOneCAccelerometerConfiguration[1] = Parameters.LengthOfCommand;
                smartOneCAccelerometerConfiguration[2] = Parameters.Command;
                smartOneCAccelerometerConfiguration[3] = Parameters.OneAxisInt;
                smartOneCAccelerometerConfiguration[4] = Parameters.OneAxisDec;
                smartOneCAccelerometerConfiguration[5] = Parameters.TwoAxesInt;
                smartOneCAccelerometerConfiguration[6] = Parameters.TwoAxesDec;
                // For this 9-byte frame, LengthOfCommand must be 9, so the CRC covers bytes 0..6
                // and goes into 7..8 low byte first.
                int crc = CRCFunctions.crc16_lsb(smartOneCAccelerometerConfiguration, Convert.ToUInt16(Parameters.LengthOfCommand - 2));
                smartOneCAccelerometerConfiguration[7] = Convert.ToByte(crc & 0x00FF);
                smartOneCAccelerometerConfiguration[8] = Convert.ToByte((crc >> 8) & 0x00FF);
            }
        }
        /// <summary>
        /// This returns the shared internal buffer, not a copy.
        /// </summary>
        public byte[] Get()
        {
            lock (smartOneCAccelerometerConfiguration)
            {
                return smartOneCAccelerometerConfiguration;
            }

        }
        public object Clone()
        {
            // The copy gets its own buffer, so updating it leaves the original's frame.
            cSmartOneCAccelerometerConfiguration copy = (cSmartOneCAccelerometerConfiguration)this.MemberwiseClone();
            copy.smartOneCAccelerometerConfiguration = (byte[])smartOneCAccelerometerConfiguration.Clone();
            return copy;
        }
        private byte[] smartOneCAccelerometerConfiguration = new byte[9];
    }
}
