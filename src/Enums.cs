namespace SMARTONEB
{
    public enum Mode_Of_Operation
    {
        Tracking,
        StandardW,      // tracking with motion reporting
        StandardWO,     // tracking without motion reporting
        Reduced,        // relocation
        Theft,          // change of location
        // Read under these names where the code means the with-motion mode it sets as StandardW.
        Motion = StandardW,
        Standard = StandardW
    }

    public enum Input1Type
    {
        Mix,
        Wet,
        Dry
    }

    public enum Input2Type
    {
        Mix,
        Wet,
        Dry
    }

    public enum Speed_And_Heading
    {
        WithoutSpeedAndHeading,
        WithSpeedAndHeading,
        // Read under this name where WithSpeedAndHeading is set.
        Enabled = WithSpeedAndHeading
    }

    public enum Power_On_Off
    {
        PowerOff,
        PowerOn
    }

    public enum ConnectivityType
    {
        None,
        BeaconingOn,
        BeaconingOff,
        AirFinderOn,
        AirFinderOff
    }

    public enum Gemini_Power_Settings
    {
        None = 0    // the power/pin flag byte starts with no bit set
    }

    public static class CONST_Int
    {
        public const int MINUTE_DAY = 1440;
        public const int MINUTE_HOUR = 60;
        public const int SECONDS_MINUTE = 60;
    }

    public static class Globals
    {
        public const int shiftAnEightBitValueBy = 8;
    }
}
