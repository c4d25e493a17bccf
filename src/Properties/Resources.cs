using System.Drawing;

namespace SMARTONEB.Properties
{
    /// <summary>
    /// The images the window puts on its buttons and background. Each one is a small blank
    /// bitmap, made once, so the buttons show their text and the window its plain colour.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap blank()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap minimize { get; } = blank();
        internal static Bitmap minimizeRev { get; } = blank();
        internal static Bitmap button_image_n_22 { get; } = blank();
        internal static Bitmap button_image_d_28 { get; } = blank();
        internal static Bitmap question { get; } = blank();
        internal static Bitmap questionRev { get; } = blank();
        internal static Bitmap RedX { get; } = blank();
        internal static Bitmap RedXRev { get; } = blank();
        internal static Bitmap smartoneBG_TR { get; } = blank();
        internal static Bitmap smartoneBG_RM { get; } = blank();
        internal static Bitmap smartoneBG_AMWM { get; } = blank();
        internal static Bitmap smartoneBG_AMWOM { get; } = blank();
    }
}
