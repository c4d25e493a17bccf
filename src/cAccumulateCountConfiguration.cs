/*
 * Packs an accumulate-and-count parameter set into a 22-byte command frame: three header bytes,
 * the settings, then a CRC-16 stored low byte first. Sixteen-bit values go high byte first. The
 * array is both the stored frame and the lock object for updates and reads, and Clone gives a copy
 * its own array.
 */
using System;

namespace SMARTONEB {
    public  class cAccumulateCountConfiguration : ICloneable {
        private  byte[] accumulateCountConfiguration = new byte[22];

        public  void updateAccumCountConfigParameters(cAccumCountParameters Parameters) {
            lock (accumulateCountConfiguration) {
                accumulateCountConfiguration[0] = Parameters.Preamble;
                accumulateCountConfiguration[1] = Parameters.LengthOfCommand;
                accumulateCountConfiguration[2] = Parameters.Command;
                // Shift and mask leave a value from 0 to 255, so Convert.ToByte cannot overflow;
                // each 16-bit value goes high byte first.
                accumulateCountConfiguration[3] = Convert.ToByte(((Parameters.Contact1AccumModulo >> 8) & 0x00FF));
                accumulateCountConfiguration[4] = Convert.ToByte((Parameters.Contact1AccumModulo & 0x00FF));
                accumulateCountConfiguration[5] = Convert.ToByte(((Parameters.Contact2AccumModulo >> 8) & 0x00FF));
                accumulateCountConfiguration[6] = Convert.ToByte((Parameters.Contact2AccumModulo  & 0x00FF));
                accumulateCountConfiguration[7] = Convert.ToByte(((Parameters.VibrationAccumModulo >> 8) & 0x00FF));
                accumulateCountConfiguration[8] = Convert.ToByte((Parameters.VibrationAccumModulo & 0x00FF));
                accumulateCountConfiguration[9] = Parameters.Contact1CountModulo;
                accumulateCountConfiguration[10] = Parameters.Contact2CountModulo;
                // Example: AccumTXRate 0x1234 becomes 0x12 at byte 11 and 0x34 at byte 12, and the
                // default 0xFFFF becomes 0xFF, 0xFF.
                accumulateCountConfiguration[11] =  Convert.ToByte(((Parameters.AccumTXRate >> 8) & 0x00FF));
                accumulateCountConfiguration[12] = Convert.ToByte((Parameters.AccumTXRate & 0x00FF));
                accumulateCountConfiguration[13] = Parameters.MessageTypeToD01;
                accumulateCountConfiguration[14] = Parameters.MessageTypeToD23;
                accumulateCountConfiguration[15] = Parameters.MessageTypeToD45;
                accumulateCountConfiguration[16] = Parameters.MessageTypeToD67;
                accumulateCountConfiguration[17] = Parameters.MessageTypeToD89;
                accumulateCountConfiguration[18] = Parameters.MessageTypeToD1011;
                accumulateCountConfiguration[19] = Parameters.VibInputSetup;	

                // The count passed is LengthOfCommand - 2: with the default 22 it is 20, the
                // number of bytes set above. A length below 2 makes Convert.ToUInt16 throw
                // OverflowException.
                int crc = CRCFunctions.crc16_lsb(accumulateCountConfiguration, Convert.ToUInt16(Parameters.LengthOfCommand - 2));
                accumulateCountConfiguration[20] = Convert.ToByte(crc & 0x00FF);		                        //2 Byte CRC - LSB first
                accumulateCountConfiguration[21] = Convert.ToByte((crc >> 8) & 0x00FF);		                //2 Byte CRC - MSB first
            }
        }

        public  byte[] Get() {
            lock (accumulateCountConfiguration) {
                // Returns the live array, not a copy, so later updates change the bytes the caller
                // holds.
                return accumulateCountConfiguration;
            }
        }

        /// <summary>
        /// A copy with its own buffer, so updating the clone leaves the original's frame.
        /// </summary>
        public  object Clone() {
            // MemberwiseClone copies only the array reference, so the copy is then given a
            // duplicate array.
            cAccumulateCountConfiguration copy = (cAccumulateCountConfiguration)this.MemberwiseClone();
            copy.accumulateCountConfiguration = (byte[])accumulateCountConfiguration.Clone();
            return copy;
        }
    }
}
