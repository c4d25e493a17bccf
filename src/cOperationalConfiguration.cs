/*
 * Packs the operational parameter set into a 41-byte command frame: three header bytes, eight
 * single-byte settings, fourteen 16-bit values written high byte first, then a CRC-16 stored low
 * byte first. updateOperationalConfigParameters fills the frame and Get hands it out, both locking
 * on the array itself. Clone gives a copy its own array.
 */
using System;

namespace SMARTONEB {
    public  class cOperationalConfiguration : ICloneable {
        /// <summary>
        /// Layout: 0 to 2 header, 3 to 10 single-byte settings, 11 to 38 fourteen 16-bit values in
        /// pairs, 39 and 40 the CRC.
        /// </summary>
        private  byte[] geminiOperationalConfiguration = new byte[41];

        public  void updateOperationalConfigParameters(cGeminiConfigParameters Parameters) {
            // Locking on the array makes an update and a Get on the same object wait for each
            // other; a clone has its own array and so its own lock.
            lock (geminiOperationalConfiguration) {
                geminiOperationalConfiguration[0] = Parameters.Preamble;
                geminiOperationalConfiguration[1] = Parameters.LengthOfCommand;
                geminiOperationalConfiguration[2] = Parameters.Command;
                geminiOperationalConfiguration[3] = Parameters.Channel_Interval;		                    //2 Combine Channels and Interval 
                geminiOperationalConfiguration[4] = Parameters.NumTries;		                        //3 Tries
                geminiOperationalConfiguration[5] = Parameters.MinInterval;		                        //4 Min Interval
                geminiOperationalConfiguration[6] = Parameters.MaxInterval;		                        //5 Max Interval
                geminiOperationalConfiguration[7] = Parameters.Dither;		                            //6 Dither
                geminiOperationalConfiguration[8] = Parameters.Hysteresis;		                        //7 Hysteresis
                geminiOperationalConfiguration[9] = Parameters.Input1Setup;		                        //8 Input 1
                geminiOperationalConfiguration[10] = Parameters.Input2Setup;		                    //9 Input 2
                // Shift and mask keep each part in 0 to 255, so Convert.ToByte cannot overflow;
                // the high byte goes first.
                geminiOperationalConfiguration[11] = Convert.ToByte(((Parameters.ContactNotNormalInterval >> 8) & 0x00FF));
                geminiOperationalConfiguration[12] = Convert.ToByte((Parameters.ContactNotNormalInterval & 0x00FF));
                geminiOperationalConfiguration[13] = Convert.ToByte((((Parameters.DelayToStart) >> 8) & 0x00FF));
                geminiOperationalConfiguration[14] = Convert.ToByte((Parameters.DelayToStart & 0x00FF));
                // Example: the default Interval1 of 0x5A0 (1440) gives 0x05 at byte 15 and 0xA0 at
                // byte 16, and each default zero interval gives two zero bytes.
                geminiOperationalConfiguration[15] = Convert.ToByte((Parameters.Interval1 >> 8) & 0x00FF);
                geminiOperationalConfiguration[16] = Convert.ToByte((Parameters.Interval1 & 0x00FF));
                geminiOperationalConfiguration[17] = Convert.ToByte((Parameters.Interval2 >> 8) & 0x00FF);
                geminiOperationalConfiguration[18] = Convert.ToByte((Parameters.Interval2 & 0x00FF));
                geminiOperationalConfiguration[19] = Convert.ToByte((Parameters.Interval3 >> 8) & 0x00FF);
                geminiOperationalConfiguration[20] = Convert.ToByte((Parameters.Interval3 & 0x00FF));
                geminiOperationalConfiguration[21] = Convert.ToByte((Parameters.Interval4 >> 8) & 0x00FF);
                geminiOperationalConfiguration[22] = Convert.ToByte((Parameters.Interval4 & 0x00FF));
                geminiOperationalConfiguration[23] = Convert.ToByte((Parameters.Interval5 >> 8) & 0x00FF);
                geminiOperationalConfiguration[24] = Convert.ToByte((Parameters.Interval5 & 0x00FF));
                geminiOperationalConfiguration[25] = Convert.ToByte((Parameters.Interval6 >> 8) & 0x00FF);
                geminiOperationalConfiguration[26] = Convert.ToByte((Parameters.Interval6 & 0x00FF));
                geminiOperationalConfiguration[27] = Convert.ToByte((Parameters.Interval7 >> 8) & 0x00FF);
                geminiOperationalConfiguration[28] = Convert.ToByte((Parameters.Interval7 & 0x00FF));
                geminiOperationalConfiguration[29] = Convert.ToByte((Parameters.Interval8 >> 8) & 0x00FF);
                geminiOperationalConfiguration[30] = Convert.ToByte((Parameters.Interval8 & 0x00FF));
                geminiOperationalConfiguration[31] = Convert.ToByte((Parameters.Interval9 >> 8) & 0x00FF);
                geminiOperationalConfiguration[32] = Convert.ToByte((Parameters.Interval9 & 0x00FF));
                geminiOperationalConfiguration[33] = Convert.ToByte((Parameters.Interval10 >> 8) & 0x00FF);
                geminiOperationalConfiguration[34] = Convert.ToByte((Parameters.Interval10 & 0x00FF));
                geminiOperationalConfiguration[35] = Convert.ToByte((Parameters.Interval11 >> 8) & 0x00FF);
                geminiOperationalConfiguration[36] = Convert.ToByte((Parameters.Interval11 & 0x00FF));
                geminiOperationalConfiguration[37] = Convert.ToByte((Parameters.Interval12 >> 8) & 0x00FF);
                geminiOperationalConfiguration[38] = Convert.ToByte((Parameters.Interval12 & 0x00FF));

                // The count passed is LengthOfCommand - 2, which is 39 with the default 41, the
                // number of bytes set above. A length below 2 makes Convert.ToUInt16 throw
                // OverflowException, which leaves the CRC bytes as they were.
                int crc = CRCFunctions.crc16_lsb(geminiOperationalConfiguration, Convert.ToUInt16(Parameters.LengthOfCommand - 2));
                geminiOperationalConfiguration[39] = Convert.ToByte(crc & 0x00FF);		                        //2 Byte CRC - LSB first
                geminiOperationalConfiguration[40] = Convert.ToByte((crc >> 8) & 0x00FF);		                //2 Byte CRC - MSB first
            }
        }

        public byte[] Get() {
            lock (geminiOperationalConfiguration) {
                // Returns the live array, not a copy: the lock covers only the return, and later
                // updates change the bytes the caller already holds.
                return geminiOperationalConfiguration;
            }
        }

        /// <summary>
        /// A copy with its own 41-byte buffer, so updating the clone leaves the original's frame.
        /// </summary>
        public object Clone() {
            // MemberwiseClone copies only the reference to the array, so without the next step
            // both objects would share and overwrite one frame.
            cOperationalConfiguration copy = (cOperationalConfiguration)this.MemberwiseClone();
            copy.geminiOperationalConfiguration = (byte[])geminiOperationalConfiguration.Clone();
            return copy;
        }
    }
}
