/*
 * Keeps one programming request and builds from it the frames written to units. A caller stores a
 * myProgrammingInfo with Set, calls each update method to rebuild the matching frame from its
 * parameter set, then reads that frame with the matching Get method. All state is static, so every
 * caller shares one request and one set of frames, and an update reads whatever Set stored last;
 * any update before Set throws NullReferenceException because programmingInfo is still null.
 */
using System;
using System.Windows.Forms;

namespace SMARTONEB
{
    /// <summary>
    /// The units to program and the parameter sets to program them with.
    /// </summary>
    public class myProgrammingInfo
    {
        /// <summary>
        /// The list-view rows of the units to program; nothing in ProgrammingData reads them.
        /// </summary>
        public ListViewItem[] pLVIA;
        /// <summary>
        /// Each set below is read only when its update method runs, so a change made after Set
        /// shows up at the next update.
        /// </summary>
        public cGeminiConfigParameters OpParameters;
        public cMotionCOLParameters MotionParameters;
        public cS1CMotionCOLParameters s1CMotionParameters;
        public cAccumCountParameters AccumParameters;
        public cSmartOneCAccelerometerParameters AccelerometerParameters;
        public cSmartOneSolarSpeedAndHeadingParameter SpeedAndHeadingParameter;
        public cSmartOneSolarPowerOnOffParameter PowerOnOffParameter;
        /// <summary>
        /// Its NumberOfChecks, not an Enabled flag, becomes the value byte of the position-check
        /// frame.
        /// </summary>
        public cSmartOneCUserConfiguratioparameters userConfigurationParameters;
    }

    /// <summary>
    /// Holds the programming info and the frames built from it, each a whole frame
    /// AA LEN CMD ... CRClo CRChi, ready to be written to a unit.
    /// </summary>
    public static class ProgrammingData
    {
        private static myProgrammingInfo programmingInfo;
        private static cOperationalConfiguration opCfg = new cOperationalConfiguration();
        private static cMotionCOLConfiguration motCfg = new cMotionCOLConfiguration();
        private static cS1CMotionCOLConfiguration motCfgC = new cS1CMotionCOLConfiguration();
        private static cAccumulateCountConfiguration accumCountCfg = new cAccumulateCountConfiguration();
        private static cSmartOneCAccelerometerConfiguration accConfig = new cSmartOneCAccelerometerConfiguration();
        /// <summary>
        /// The six-byte frames start as zeros, which their Get methods return until the matching
        /// update runs.
        /// </summary>
        private static byte[] speedAndHeadingConfig = new byte[6];
        private static byte[] powerOnOffConfig = new byte[6];
        private static byte[] userConfigurationPositionCheck = new byte[6];

        public static void Set(myProgrammingInfo info) { programmingInfo = info; }
        public static myProgrammingInfo Get() { return programmingInfo; }

        public static void updateOpCfg() { opCfg.updateOperationalConfigParameters(programmingInfo.OpParameters); }
        public static void updateMotCfg() { motCfg.updateMotionCOLConfigParameters(programmingInfo.MotionParameters); }
        public static void updateMotCfgC() { motCfgC.updateS1CMotionCOLConfigParameters(programmingInfo.s1CMotionParameters); }
        public static void updateAccumCountConfig() { accumCountCfg.updateAccumCountConfigParameters(programmingInfo.AccumParameters); }
        public static void updateAccConfig() { accConfig.updateSmartOneCAccelerationParameters(programmingInfo.AccelerometerParameters); }

        /// <summary>
        /// Each update replaces the array with a new one, so an array fetched earlier keeps its old
        /// bytes.
        /// </summary>
        public static void updateSpeedAndHeadingConfig()
        {
            cSmartOneSolarSpeedAndHeadingParameter p = programmingInfo.SpeedAndHeadingParameter;
            speedAndHeadingConfig = sixByteFrame(p.Preamble, p.LengthOfCommand, p.Command, p.Enabled);
        }

        public static void updatepowerOnOffConfig()
        {
            cSmartOneSolarPowerOnOffParameter p = programmingInfo.PowerOnOffParameter;
            powerOnOffConfig = sixByteFrame(p.Preamble, p.LengthOfCommand, p.Command, p.Enabled);
        }

        public static void updateUserConfigurationPositionCheck()
        {
            cSmartOneCUserConfiguratioparameters p = programmingInfo.userConfigurationParameters;
            userConfigurationPositionCheck = sixByteFrame(p.Preamble, p.LengthOfCommand, p.Command, p.NumberOfChecks);
        }

        public static byte[] GetOpCfg() { return opCfg.Get(); }
        public static byte[] GetMotCfg() { return motCfg.Get(); }
        public static byte[] GetMotCfgC() { return motCfgC.Get(); }
        public static byte[] GetAccumCountCfg() { return accumCountCfg.Get(); }
        public static byte[] GetAccConfig() { return accConfig.Get(); }
        /// <summary>
        /// These return the stored array itself, so changing it alters what later callers get until
        /// the next update replaces it.
        /// </summary>
        public static byte[] GetSpeedAndHeadingConfig() { return speedAndHeadingConfig; }
        public static byte[] GetPowerOnOffConfig() { return powerOnOffConfig; }
        public static byte[] GetUserConfigurationPositionCheck() { return userConfigurationPositionCheck; }

        /// <summary>
        /// Header and one value byte, then the CRC-16 of the first LengthOfCommand - 2 bytes, low
        /// byte first, as the longer frames store it.
        /// </summary>
        private static byte[] sixByteFrame(byte preamble, byte lengthOfCommand, byte command, byte value)
        {
            byte[] frame = { preamble, lengthOfCommand, command, value, 0, 0 };
            // With LengthOfCommand 6 the CRC covers the four bytes before it; a length below 2
            // makes Convert.ToUInt16 throw OverflowException.
            int crc = CRCFunctions.crc16_lsb(frame, Convert.ToUInt16(lengthOfCommand - 2));
            // Low byte first: a CRC of 0x1234 gives 34 12 at positions 4 and 5.
            frame[4] = Convert.ToByte(crc & 0x00FF);
            frame[5] = Convert.ToByte((crc >> 8) & 0x00FF);
            return frame;
        }
    }
}
