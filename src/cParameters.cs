using System;

namespace SMARTONEB
{
    /// <summary>
    /// Defaults for command 0x42. cOperationalConfiguration packs these fields in declaration order
    /// into a 41-byte frame, with 16-bit values sent high byte first.
    /// </summary>
    public class cGeminiConfigParameters : ICloneable
    {
        // the object to be locked for thread safety
        private static readonly object locker = new object();

        GeneralLogWrite logWrite = GeneralLogWrite.getInstance();

        public byte Preamble;
        public byte LengthOfCommand;
        public byte Command;
        public byte Channel_Interval;
        public byte NumTries;
        public byte MinInterval;
        public byte MaxInterval;
        public byte Dither;
        public byte Hysteresis;
        public byte Input1Setup;
        public byte Input2Setup;
        public UInt16 ContactNotNormalInterval;
        public UInt16 DelayToStart;

        /// <summary>
        /// Twelve 16-bit interval slots, sent two bytes each at frame indices 15 to 38.
        /// </summary>
        public UInt16 Interval1;
        public UInt16 Interval2;
        public UInt16 Interval3;
        public UInt16 Interval4;
        public UInt16 Interval5;
        public UInt16 Interval6;
        public UInt16 Interval7;
        public UInt16 Interval8;
        public UInt16 Interval9;
        public UInt16 Interval10;
        public UInt16 Interval11;
        public UInt16 Interval12;


        /// <summary>
        /// Resets every field to its default. The lock is static, so it is shared by all instances
        /// and only keeps initParameters calls from overlapping.
        /// </summary>
        public void initParameters()
        {
           
            lock (locker)
            {
                Preamble =  0xAA;														//All FFGPS Messages start with the first Byte A = 0xAA A = Preamble
                // The length counts the whole frame including the two CRC bytes, so the CRC covers
                // the first 41 - 2 = 39 bytes.
                LengthOfCommand = 41;											        //All FFGPS Messages have a length value as the second byte
                Command = 0x42;														//Each Message that differs need to have a difference third byte	
                Channel_Interval = 1;
                NumTries = 3;
                // Both limits are single bytes, so neither can go above 255.
                MinInterval = 60;
                MaxInterval = 120;
                Dither = 10;
                Hysteresis = 20;
                Input1Setup = 0;
                Input2Setup = 0;
                ContactNotNormalInterval = 0;
                DelayToStart = 0;

                // 0x5A0 is 1440 decimal (24 x 60). The other eleven slots stay zero.
                Interval1 = 0x5A0;//ALL Day
                Interval2 = 0x0;
                Interval3 = 0x0;
                Interval4 = 0x0;
                Interval5 = 0x0;
                Interval6 = 0x0;
                Interval7 = 0x0;
                Interval8 = 0x0;
                Interval9 = 0x0;
                Interval10 = 0x0;
                Interval11 = 0x0;
                Interval12 = 0x0;
            }
        }

        /// <summary>
        /// Clones this object - this lets developers easily copy the object
        /// programatically without causing a reference copy
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Every field except logWrite is a byte or UInt16, so the copy shares only the
            // logWrite reference with the original.
            return this.MemberwiseClone();
        }
    }
    /// <summary>
    /// Defaults for the 22-byte frame with command 0x45.
    /// </summary>
    public class cMotionCOLParameters : ICloneable
    {
        // the object to be locked for thread safety
        private static readonly object locker = new object();

        public byte Preamble;
        public byte LengthOfCommand;
        public byte Command;
        public UInt16 InMotionInterval;
        public UInt16 StatisticsInterval;
        public UInt16 ReplaceBatteryInterval;
        public UInt16 InCOLSOLVInterval;
        public UInt16 InCOLSOVInterval;
        public byte MotionBitFlags;
        public byte MotionBitFlagsC;
        public byte Attack;
        public byte Decay;
        public byte MotionSquareSize;
        public UInt16 COLSquareSize;
        public byte TXTimesHighPriority;


        public void initParameters()
        {

            lock (locker)
            {
                Preamble = 0xAA;														//All FFGPS Messages start with the first Byte A = 0xAA A = Preamble
                LengthOfCommand = 22;											        //All FFGPS Messages have a length value as the second byte
                Command = 0x45;														//Each Message that differs need to have a difference third byte	
                InMotionInterval = 0;
                // 0xA8C0 is 43200 and 0x5A0 is 1440 in decimal.
                StatisticsInterval = 0xA8C0;
                ReplaceBatteryInterval = 0x5A0;
                InCOLSOLVInterval = 0;
                InCOLSOVInterval = 0;
                MotionBitFlags = 0;
                MotionBitFlagsC = 0;
                Attack = 0x05;
                Decay = 0x05;
                MotionSquareSize = 200;
                // 0xC8 is 200, the same value as MotionSquareSize. COLSquareSize is 16-bit, so
                // unlike MotionSquareSize it can go above 255.
                COLSquareSize = 0xC8;
                TXTimesHighPriority = 1;
            }
        }

        /// <summary>
        /// Clones this object - this lets developers easily copy the object
        /// programatically without causing a reference copy
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Same defaults as cMotionCOLParameters but without the MotionBitFlags field; both classes
    /// declare command 0x45 with length 22.
    /// </summary>
    public class cS1CMotionCOLParameters : ICloneable
    {
        // the object to be locked for thread safety
        private static readonly object locker = new object();

        public byte Preamble;
        public byte LengthOfCommand;
        public byte Command;
        public UInt16 InMotionInterval;
        public UInt16 StatisticsInterval;
        public UInt16 ReplaceBatteryInterval;
        public UInt16 InCOLSOLVInterval;
        public UInt16 InCOLSOVInterval;
        public byte MotionBitFlagsC;
        public byte Attack;
        public byte Decay;
        public byte MotionSquareSize;
        public UInt16 COLSquareSize;
        public byte TXTimesHighPriority;


        public void initParameters()
        {

            lock (locker)
            {
                Preamble = 0xAA;														//All FFGPS Messages start with the first Byte A = 0xAA A = Preamble
                LengthOfCommand = 22;											        //All FFGPS Messages have a length value as the second byte
                Command = 0x45;														//Each Message that differs need to have a difference third byte	
                InMotionInterval = 0;
                StatisticsInterval = 0xA8C0;
                ReplaceBatteryInterval = 0x5A0;
                InCOLSOLVInterval = 0;
                InCOLSOVInterval = 0;
                MotionBitFlagsC = 0;
                Attack = 0x05;
                Decay = 0x05;
                MotionSquareSize = 200;
                COLSquareSize = 0xC8;
                TXTimesHighPriority = 1;
            }
        }

        /// <summary>
        /// Clones this object - this lets developers easily copy the object
        /// programatically without causing a reference copy
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Defaults for command 0x47, packed by cAccumulateCountConfiguration into a 22-byte frame: 20
    /// payload and header bytes plus a two-byte CRC.
    /// </summary>
    public class cAccumCountParameters : ICloneable
    {
        // the object to be locked for thread safety
        private static readonly object locker = new object();

        public byte Preamble;
        public byte LengthOfCommand;
        public byte Command;
        public UInt16 Contact1AccumModulo;
        public UInt16 Contact2AccumModulo;
        public UInt16 VibrationAccumModulo;
        public byte Contact1CountModulo;
        public byte Contact2CountModulo;
        public UInt16 AccumTXRate;

        public byte MessageTypeToD01;
        public byte MessageTypeToD23;
        public byte MessageTypeToD45;
        public byte MessageTypeToD67;
        public byte MessageTypeToD89;
        public byte MessageTypeToD1011;
        public byte VibInputSetup;


        public void initParameters()
        {

            lock (locker)
            {
                Preamble = 0xAA;														//All FFGPS Messages start with the first Byte A = 0xAA A = Preamble
                LengthOfCommand = 22;											        //All FFGPS Messages have a length value as the second byte
                Command = 0x47;														//Each Message that differs need to have a difference third byte	
                // The modulos start at their type maximum: 0xFFFF is 65535 for the 16-bit fields
                // and 0xFF is 255 for the byte counters.
                Contact1AccumModulo = 0xFFFF;
                Contact2AccumModulo = 0xFFFF;
                VibrationAccumModulo = 0xFFFF;
                Contact1CountModulo = 0xFF;
                Contact2CountModulo = 0xFF;
                AccumTXRate = 0xFFFF;
                MessageTypeToD01 = 0;
                MessageTypeToD23 = 0;
                MessageTypeToD45 = 0;
                MessageTypeToD67 = 0;
                MessageTypeToD89 = 0;
                MessageTypeToD1011 = 0;
                VibInputSetup = 0;
            }
        }

        /// <summary>
        /// Clones this object - this lets developers easily copy the object
        /// programatically without causing a reference copy
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// A six-byte frame with command 0xCE: four bytes of preamble, length, command and Enabled,
    /// plus two more, the same as the two-byte CRC tail of the longer frames.
    /// </summary>
    public class cSmartOneSolarSpeedAndHeadingParameter : ICloneable
    {
        // the object to be locked for thread safety
        private static readonly object locker = new object();

        public byte Preamble;
        public byte LengthOfCommand;
        public byte Command;
        public byte Enabled;


        public void initParameters()
        {

            lock (locker)
            {
                Preamble = 0xAA;														//All FFGPS Messages start with the first Byte A = 0xAA A = Preamble
                LengthOfCommand = 6;											        //All FFGPS Messages have a length value as the second byte
                Command = 0xCE;														//Each Message that differs need to have a difference third byte	
                Enabled = 0;
            }
        }

        /// <summary>
        /// Clones this object - this lets developers easily copy the object
        /// programatically without causing a reference copy
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// This class has no preamble, length or command fields. 0xBF is the bitwise complement of 0x40
    /// (0x40 ^ 0xFF), meaning every bit except bit 6.
    /// </summary>
    public class smartOneCGPSParameters : ICloneable
    {
        // the object to be locked for thread safety
        private static readonly object locker = new object();

        public byte Enable;
        public byte Disable;

        public void initParameters()
        {

            lock (locker)
            {
                Enable = 0x40;														
                Disable = 0xBF;													
            }
        }

        /// <summary>
        /// Clones this object - this lets developers easily copy the object
        /// programatically without causing a reference copy
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Same shape as the speed-and-heading parameter, with command 0xCC instead of 0xCE.
    /// </summary>
    public class cSmartOneSolarPowerOnOffParameter : ICloneable
    {
        // the object to be locked for thread safety
        private static readonly object locker = new object();

        public byte Preamble;
        public byte LengthOfCommand;
        public byte Command;
        public byte Enabled;


        public void initParameters()
        {

            lock (locker)
            {
                Preamble = 0xAA;														//All FFGPS Messages start with the first Byte A = 0xAA A = Preamble
                LengthOfCommand = 6;											        //All FFGPS Messages have a length value as the second byte
                Command = 0xCC;														//Each Message that differs need to have a difference third byte	
                Enabled = 0;
            }
        }

        /// <summary>
        /// Clones this object - this lets developers easily copy the object
        /// programatically without causing a reference copy
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// A nine-byte frame with command 0x23: three header bytes, four value bytes and two bytes left
    /// over.
    /// </summary>
    public class cSmartOneCAccelerometerParameters : ICloneable
    {
        // the object to be locked for thread safety
        private static readonly object locker = new object();

        public byte Preamble;
        public byte LengthOfCommand;
        public byte Command;
        public byte OneAxisInt;
        public byte OneAxisDec;
        public byte TwoAxesInt;
        public byte TwoAxesDec;


        public void initParameters()
        {

            lock (locker)
            {
                Preamble = 0xAA;														//All FFGPS Messages start with the first Byte A = 0xAA A = Preamble
                LengthOfCommand = 9;											        //All FFGPS Messages have a length value as the second byte
                Command = 0x23;														//Each Message that differs need to have a difference third byte	
                OneAxisInt = 2;
                OneAxisDec = 8;
                TwoAxesInt = 2;
                TwoAxesDec = 0;
            }
        }

        /// <summary>
        /// Clones this object - this lets developers easily copy the object
        /// programatically without causing a reference copy
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// A six-byte frame with command 0x4D and a single payload byte, NumberOfChecks, which defaults
    /// to 1.
    /// </summary>
    public class cSmartOneCUserConfiguratioparameters : ICloneable
    {
        // the object to be locked for thread safety
        private static readonly object locker = new object();

        public byte Preamble;
        public byte LengthOfCommand;
        public byte Command;
        public byte NumberOfChecks;

        public void initParameters()
        {

            lock (locker)
            {
                Preamble = 0xAA;														//All FFGPS Messages start with the first Byte A = 0xAA A = Preamble
                LengthOfCommand = 6;											        //All FFGPS Messages have a length value as the second byte
                Command = 0x4D;														//Each Message that differs need to have a difference third byte	
                NumberOfChecks = 1;
            }
        }

        /// <summary>
        /// Clones this object - this lets developers easily copy the object
        /// programatically without causing a reference copy
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    
    /// <summary>
    /// Decoded device state reply. It keeps no header fields, so the array passed to
    /// UpdateVariables starts at the Mode byte.
    /// </summary>
    public class cQueryStateResponse : ICloneable
    {
        // the object to be locked for thread safety
        private static readonly object locker = new object();

        public byte Mode;
        public UInt16 ExpectedWakeTime;
        public UInt16 Contact1AccumResidual;
        public UInt16 Contact2AccumResidual;
        public byte MeanSearch;
        public UInt16 GPSFailCntr;
        public UInt16 NumberOfTransmissions;

        public UInt16 Contact1Accum;
        public UInt16 Contact2Accum;
        public UInt16 VibAccum;
        public byte Contact1Count;
        public byte Contact2Count;
        public byte ContactStatus;
        /// <summary>
        /// Needs at least 21 bytes (indices 0 to 20). A shorter array throws
        /// IndexOutOfRangeException partway through, leaving the fields before the failing index
        /// already overwritten.
        /// </summary>
        public void UpdateVariables(byte[] thisByteArray)
        {
            lock (locker)
            {
                Mode = thisByteArray[0];
                // Two-byte values arrive high byte first: 0x01, 0x2C gives 0x012C = 300. Two bytes
                // cannot exceed 65535, so Convert.ToUInt16 cannot overflow.
                ExpectedWakeTime = Convert.ToUInt16((thisByteArray[1]<<8) | thisByteArray[2]);
                Contact1AccumResidual = Convert.ToUInt16((thisByteArray[3] << 8) | thisByteArray[4]);
                Contact2AccumResidual = Convert.ToUInt16((thisByteArray[5] << 8) | thisByteArray[6]);
                MeanSearch = thisByteArray[7];
                GPSFailCntr = Convert.ToUInt16((thisByteArray[8] << 8) | thisByteArray[9]);
                NumberOfTransmissions = Convert.ToUInt16((thisByteArray[10] << 8) | thisByteArray[11]);
                Contact1Accum = Convert.ToUInt16((thisByteArray[12] << 8) | thisByteArray[13]);
                Contact2Accum = Convert.ToUInt16((thisByteArray[14] << 8) | thisByteArray[15]);
                VibAccum = Convert.ToUInt16((thisByteArray[16] << 8) | thisByteArray[17]);
                Contact1Count = thisByteArray[18];
                Contact2Count = thisByteArray[19];
                ContactStatus = thisByteArray[20];
                Console.WriteLine("Expected Wake Time From Interior: " + ExpectedWakeTime + "[1]-> " + thisByteArray[1] + ", [2] -> " + thisByteArray[2]);
            }
        }

        /// <summary>
        /// Clones this object - this lets developers easily copy the object
        /// programatically without causing a reference copy
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

    }
}
