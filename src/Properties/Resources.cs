using System.Drawing;

namespace SMARTONEB.Properties
{
    /// <summary>
    /// The images the window puts on its buttons and background. Each one is a small blank
    /// bitmap, so the buttons show their text and the window its plain colour.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap blank()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap minimize { get { return blank(); } }
        internal static Bitmap minimizeRev { get { return blank(); } }
        internal static Bitmap button_image_n_22 { get { return blank(); } }
        internal static Bitmap button_image_d_28 { get { return blank(); } }
        internal static Bitmap question { get { return blank(); } }
        internal static Bitmap questionRev { get { return blank(); } }
        internal static Bitmap RedX { get { return blank(); } }
        internal static Bitmap RedXRev { get { return blank(); } }
        internal static Bitmap smartoneBG_TR { get { return blank(); } }
        internal static Bitmap smartoneBG_RM { get { return blank(); } }
        internal static Bitmap smartoneBG_AMWM { get { return blank(); } }
        internal static Bitmap smartoneBG_AMWOM { get { return blank(); } }
    }
}
