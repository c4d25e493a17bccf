/*
 * Builds a read-only, formatted report of a device configuration in a rich text box, then lets the
 * user print it or save it as a Rich Text file. The constructor writes the whole report at
 * construction time. It decodes bit flags and minute counts from the passed parameter objects and
 * appends headed sections in a fixed order: messaging mode, Input 1, Input 2, vibration as input,
 * device turned on, replace battery, diagnostics, Solar and C. Before each run of text it switches
 * the selection font, through ModifyRTBFont or directly, so headings come out bold and values
 * regular. Printing is split across two print-document events that share the lines array and the
 * linesPrinted counter: OnBeginPrint takes a snapshot of the text and resets the counter, and
 * OnPrintPage draws from that snapshot page by page. The menu handlers wired in
 * InitializeComponent start a print job or write the box's formatted content to a file.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Resources;

namespace SMARTONEB
{
    /// <summary>
    /// Summary description for displayParametersForm.
    /// </summary>
    public partial class displayParametersForm : Form
    {
        #region Private Variables
        /// <summary>
        /// These bytes hold parts of the B flags (MotionBitFlags) and the C flags
        /// (MotionBitFlagsC). The two "Operation" bytes keep the low two bits, 0 to 3, which choose
        /// the messaging mode of the report. The two "Motion" bytes keep only bit 0x80, so each
        /// holds either 0 or 0x80.
        /// </summary>
        byte myStatesOfOperation;
        byte myStatesOfMotion;
        byte myStatesOfOperationC;
        byte myStatesOfMotionC;
        /// <summary>
        /// Scratch day, hour and minute split shared by every interval section of the constructor.
        /// Each section assigns all three before it appends them, so no value carries over from one
        /// section into the next.
        /// </summary>
        int days = new int();
        int minutes = new int();
        int hours = new int();
        TimeSpan myspan;
        /// <summary>
        /// Index of the next entry in lines to draw. OnBeginPrint sets it to 0 and OnPrintPage
        /// advances it, so it keeps the position across the pages of one print job.
        /// </summary>
        int linesPrinted;
        /// <summary>
        /// Snapshot of the text to print. OnBeginPrint fills it and OnPrintPage reads it, and it
        /// stays null until the first print job begins.
        /// </summary>
        string[] lines;
        /// <summary>
        /// Inside the constructor, parameters with these same names hide these fields, so every
        /// passedX the constructor reads is the argument the caller passed, not one of these
        /// instances.
        /// </summary>
        cGeminiConfigParameters passedGeminiConfigParameters = new cGeminiConfigParameters();
        cMotionCOLParameters passedMotionCOLParameters = new cMotionCOLParameters();
        cS1CMotionCOLParameters passedS1CMotionCOLParameters = new cS1CMotionCOLParameters();
        cAccumCountParameters passedAccumCountParameters = new cAccumCountParameters();
        cSmartOneCAccelerometerParameters passedSmartOneCAccelerometerParameters = new cSmartOneCAccelerometerParameters();
        string[] passedGMT_TimesArray = new string[12];
        #endregion
        /// <summary>
        /// Creates a dynamic window with informative text about selected device configuration parameters
        /// </summary>
        public displayParametersForm(cGeminiConfigParameters passedGeminiConfigParameters, string[] passedGMT_TimesArray, cMotionCOLParameters passedMotionCOLParameters, cS1CMotionCOLParameters passedS1CMotionCOLParameters, cAccumCountParameters passedAccumCountParameters, cSmartOneCAccelerometerParameters passedSmartOneCAccelerometerParameters, bool shouldShowSpeedAndHeading, bool isInput1Wet, bool isInput2Wet, bool isPinPowerSelected, bool isBeaconing, bool isAirFinder, bool isAuthenticated, bool isGPSOn, bool isAuthenticatedForGPS)
        {
            // Must run first. It creates parametersDisplayRichTextBox and gives it the Verdana
            // 8.25 regular font, and the first SelectionFont read below builds the title font from
            // that.
            InitializeComponent();
            // The box is created before the report is written into it. Under Mono a box created
            // later sets all its text in its own font at creation, and a second report fails to open.
            IntPtr boxHandle = parametersDisplayRichTextBox.Handle;
            myspan = (System.TimeZone.CurrentTimeZone).GetUtcOffset(DateTime.Now);

            // Masking with 0x3 keeps the low two bits, so each value is 0 to 3. The branch chain
            // below reads 0 as Standard Messaging, 1 as Theft Alert, and 2 or 3 as Reduced
            // Messaging. For example, flags of 176 (0xB0) give 0 here.
            myStatesOfOperation = Convert.ToByte((passedMotionCOLParameters.MotionBitFlags & 0x3));
            myStatesOfOperationC = Convert.ToByte((passedS1CMotionCOLParameters.MotionBitFlagsC & 0x3));

            // Masking with 0x80 leaves either 0 or 0x80, which always fits the byte. Flags of 176
            // (0xB0) give 0x80 and flags of 48 (0x30) give 0.
            myStatesOfMotion = Convert.ToByte((passedMotionCOLParameters.MotionBitFlags & 0x80));
            myStatesOfMotionC = Convert.ToByte((passedS1CMotionCOLParameters.MotionBitFlagsC & 0x80));

            // The tests run in order and either device's value can satisfy them. A B value of 0
            // therefore picks Standard even when the C value is 1. Theft Alert is reached only
            // when neither value is 0, and Reduced Messaging only when neither is 0 or 1.
            if (myStatesOfOperation == 0 || myStatesOfOperationC == 0)
            {
                // XOR with Bold flips the bold bit of the current selection font's style. Starting
                // from the designer's regular font, this builds a 10-point bold font, so the
                // inserted "SMART" is bold.
                parametersDisplayRichTextBox.SelectionFont = new Font(this.parametersDisplayRichTextBox.SelectionFont.FontFamily, 10, this.parametersDisplayRichTextBox.SelectionFont.Style ^ FontStyle.Bold);
                parametersDisplayRichTextBox.SelectedText = "SMART";
                // Flipping Bold again on the now-bold selection font gives 10-point regular. The
                // title therefore reads "SMART" in bold followed by "ONE Configuration ..." in
                // regular at the same size.
                parametersDisplayRichTextBox.SelectionFont = new Font(this.parametersDisplayRichTextBox.SelectionFont.FontFamily, 10, this.parametersDisplayRichTextBox.SelectionFont.Style ^ FontStyle.Bold);
                parametersDisplayRichTextBox.AppendText("ONE Configuration - Standard Messaging ");
                // Only exact whole-flag values pick a suffix. 48 (0x30) for either device gives
                // "Without Motion". 176 (0xB0) for B or 144 (0x90) for C gives "With Motion". Any
                // other value appends no suffix and no line break.
                if (passedMotionCOLParameters.MotionBitFlags == 48 || passedS1CMotionCOLParameters.MotionBitFlagsC == 48)
                {
                    parametersDisplayRichTextBox.AppendText("Without Motion\n\n");
                }
                else if (passedMotionCOLParameters.MotionBitFlags == 176 || passedS1CMotionCOLParameters.MotionBitFlagsC == 144)
                {
                    parametersDisplayRichTextBox.AppendText("With Motion\n\n");
                }
                if (shouldShowSpeedAndHeading)
                {
                    parametersDisplayRichTextBox.AppendText("Speed and Heading is enabled.\n\n");
                }
                // Drops to 8-point regular before the body sections. From here on, the sections
                // switch between bold headings and regular values through ModifyRTBFont.
                parametersDisplayRichTextBox.SelectionFont = new Font(this.parametersDisplayRichTextBox.SelectionFont.FontFamily, 8, FontStyle.Regular);

                // Interval or Time of Day Reporting
                if ((passedGeminiConfigParameters.Channel_Interval & 0x80) == 0x80)
                {
                    this.ModifyRTBFont(8, FontStyle.Bold);
                    parametersDisplayRichTextBox.AppendText("Time(s) of Day Reporting: \n");
                    this.ModifyRTBFont(8, FontStyle.Regular);
                    // "65535" marks an unused time slot, and the comparison is on text, so only
                    // that exact string counts. If the first slot holds it, the whole list is
                    // reported disabled even when later slots hold times. Otherwise every slot
                    // except those holding "65535" is listed, one per line, followed by a blank
                    // line.
                    if (passedGMT_TimesArray[0] != "65535")
                    {
                        foreach (string timeOfDay in passedGMT_TimesArray)
                        {
                            if (timeOfDay != "65535")
                            {
                                parametersDisplayRichTextBox.AppendText("   " + timeOfDay + "\n");
                            }
                        }
                        parametersDisplayRichTextBox.AppendText("\n");
                    }
                    else
                    {
                        parametersDisplayRichTextBox.AppendText("   Time(s) of Day Reporting Disabled\n\n");
                    }
                }
                else
                {
                    this.ModifyRTBFont(8, FontStyle.Bold);
                    parametersDisplayRichTextBox.AppendText("Interval Reporting: \n");
                    this.ModifyRTBFont(8, FontStyle.Regular);
                    // Zero or less prints the disabled line instead of a split.
                    if (passedGeminiConfigParameters.Interval1 > 0)
                    {
                        // The split works in three steps. Days are floor(v / MINUTE_DAY). Hours
                        // are the floor of the remainder divided by MINUTE_HOUR. Minutes are what
                        // is left. Converting to decimal gives a fractional quotient that
                        // Math.Floor rounds down. Example: v = 2·MINUTE_DAY + 3·MINUTE_HOUR + 7,
                        // with 3·MINUTE_HOUR + 7 below MINUTE_DAY and 7 below MINUTE_HOUR, gives
                        // "2 day(s), 3 hour(s), 7 min(s)". Every later interval section repeats
                        // these same three steps.
                        days = Convert.ToInt32(Math.Floor((Convert.ToDecimal(passedGeminiConfigParameters.Interval1) / CONST_Int.MINUTE_DAY)));
                        hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedGeminiConfigParameters.Interval1) -
                                (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                        minutes = Convert.ToInt32(Convert.ToDecimal(passedGeminiConfigParameters.Interval1) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                        parametersDisplayRichTextBox.AppendText("   " + days + " day(s), " + hours + " hour(s), " + minutes + " min(s)\n\n");
                    }
                    else
                    {
                        parametersDisplayRichTextBox.AppendText("   Interval Reporting Disabled\n\n");
                    }
                }
                // Motion parameters appear when bit 0x80 is set in either device's flags. The B
                // and C sensitivity lines are both written whichever device set the bit.
                if (myStatesOfMotion == 0x80 || myStatesOfMotionC == 0x80)
                {
                    this.ModifyRTBFont(8, FontStyle.Bold);
                    parametersDisplayRichTextBox.AppendText("Motion Parameters:\n");
                    this.ModifyRTBFont(8, FontStyle.Regular);
                    // (flags & 0x7C) >> 2 reads bits 2 to 6 as a number from 0 to 31. For B flags
                    // of 176 (0xB0): 0xB0 & 0x7C = 0x30, which is 48, and shifting right by 2
                    // gives 12.
                    parametersDisplayRichTextBox.AppendText("   SmartOne B: Vibration Sensor Sensitivity - " + ((passedMotionCOLParameters.MotionBitFlags & 0x7C) >> 2) + "\n");
                    // The same extraction is applied to the C flags. For 144 (0x90): 0x90 & 0x7C =
                    // 0x10, and shifting right by 2 gives 4.
                    parametersDisplayRichTextBox.AppendText("   SmartOne C/Solar: Accelerometer Sensor Sensitivity - " + ((passedS1CMotionCOLParameters.MotionBitFlagsC & 0x7C) >> 2) + "\n");
                    // Attack and Decay come only from the B parameters. They are printed as plain
                    // minute counts with no day or hour split.
                    parametersDisplayRichTextBox.AppendText("   Time to be in a State of Vibration - " + passedMotionCOLParameters.Attack + " min(s)\n");
                    parametersDisplayRichTextBox.AppendText("   Time to be in a State of Lacking Vibration - " + passedMotionCOLParameters.Decay + " min(s)\n");
                    if (passedMotionCOLParameters.InMotionInterval > 0 || passedS1CMotionCOLParameters.InMotionInterval > 0)
                    {
                        // The line is enabled when either interval is positive, and the B split is
                        // always computed first. When only B is positive, B's split is shown. When
                        // C is positive, C's split is shown whether B is zero or not.
                        days = Convert.ToInt32(Math.Floor(Convert.ToDecimal(passedMotionCOLParameters.InMotionInterval) / CONST_Int.MINUTE_DAY));
                        hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedMotionCOLParameters.InMotionInterval) -
                                (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                        minutes = Convert.ToInt32(Convert.ToDecimal(passedMotionCOLParameters.InMotionInterval) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                        // The C/Solar interval, when it is set, replaces the B split above.
                        if (passedS1CMotionCOLParameters.InMotionInterval > 0)
                        {
                            days = Convert.ToInt32(Math.Floor(Convert.ToDecimal(passedS1CMotionCOLParameters.InMotionInterval) / CONST_Int.MINUTE_DAY));
                            hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedS1CMotionCOLParameters.InMotionInterval) -
                                    (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                            minutes = Convert.ToInt32(Convert.ToDecimal(passedS1CMotionCOLParameters.InMotionInterval) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                        }
                        parametersDisplayRichTextBox.AppendText("   In Motion Interval - " + days + " day(s), " + hours + " hour(s), " + minutes + " min(s)\n\n");
                    }
                    else
                    {
                        parametersDisplayRichTextBox.AppendText("   In Motion Interval Disabled\n\n");
                    }
                }
            }
            else if (myStatesOfOperation == 0x01 || myStatesOfOperationC == 0x01)
            {
                // This is the same two-step bold toggle as in the Standard title: "SMART" is bold,
                // and the rest of the title is regular at 10 points.
                parametersDisplayRichTextBox.SelectionFont = new Font(this.parametersDisplayRichTextBox.SelectionFont.FontFamily, 10, this.parametersDisplayRichTextBox.SelectionFont.Style ^ FontStyle.Bold);
                parametersDisplayRichTextBox.SelectedText = "SMART";
                parametersDisplayRichTextBox.SelectionFont = new Font(this.parametersDisplayRichTextBox.SelectionFont.FontFamily, 10, this.parametersDisplayRichTextBox.SelectionFont.Style ^ FontStyle.Bold);
                parametersDisplayRichTextBox.AppendText("ONE Configuration - Theft Alert\n\n");
                parametersDisplayRichTextBox.SelectionFont = new Font(this.parametersDisplayRichTextBox.SelectionFont.FontFamily, 8, FontStyle.Regular);
                this.ModifyRTBFont(8, FontStyle.Bold);
                parametersDisplayRichTextBox.AppendText("Change of Location Range:\n");
                this.ModifyRTBFont(8, FontStyle.Regular);
                // COLSquareSize is printed exactly as stored, labelled in meters, with no
                // conversion.
                parametersDisplayRichTextBox.AppendText("   Change of Location Range - " + passedMotionCOLParameters.COLSquareSize + " meters\n\n");
                this.ModifyRTBFont(8, FontStyle.Bold);
                parametersDisplayRichTextBox.AppendText("Inside Change of Location Area Message Interval:\n");
                this.ModifyRTBFont(8, FontStyle.Regular);
                // Only a positive InCOLSOLVInterval gets a split. Zero or less prints the disabled
                // line.
                if (passedMotionCOLParameters.InCOLSOLVInterval > 0)
                {
                    days = Convert.ToInt32(Math.Floor(Convert.ToDecimal(passedMotionCOLParameters.InCOLSOLVInterval) / CONST_Int.MINUTE_DAY));
                    hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedMotionCOLParameters.InCOLSOLVInterval) -
                            (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                    minutes = Convert.ToInt32(Convert.ToDecimal(passedMotionCOLParameters.InCOLSOLVInterval) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                    parametersDisplayRichTextBox.AppendText("   " + days + " day(s), " + hours + " hour(s), " + minutes + " min(s)\n\n");
                }
                else
                {
                    parametersDisplayRichTextBox.AppendText("   Inside Change of Location Area Message Interval Disabled\n\n");
                }
                this.ModifyRTBFont(8, FontStyle.Bold);
                parametersDisplayRichTextBox.AppendText("Inside Change of Location Area Position Check Interval while in a State of Vibration:\n");
                this.ModifyRTBFont(8, FontStyle.Regular);
                // InCOLSOVInterval is split without a positive check. A zero value therefore
                // prints "0 day(s), 0 hour(s), 0 min(s)" instead of a disabled line.
                days = Convert.ToInt32(Math.Floor(Convert.ToDecimal(passedMotionCOLParameters.InCOLSOVInterval) / CONST_Int.MINUTE_DAY));
                hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedMotionCOLParameters.InCOLSOVInterval) - (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                minutes = Convert.ToInt32(Convert.ToDecimal(passedMotionCOLParameters.InCOLSOVInterval) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                parametersDisplayRichTextBox.AppendText("   " + days + " day(s), " + hours + " hour(s), " + minutes + " min(s)\n\n");
                this.ModifyRTBFont(8, FontStyle.Bold);
                parametersDisplayRichTextBox.AppendText("Motion Parameters:\n");
                this.ModifyRTBFont(8, FontStyle.Regular);
                // In Theft Alert the motion parameters are always written. They are not gated on
                // bit 0x80 as they are in Standard Messaging.
                parametersDisplayRichTextBox.AppendText("   SmartOne B: Vibration Sensor Sensitivity - " + ((passedMotionCOLParameters.MotionBitFlags & 0x7C) >> 2) + "\n");
                parametersDisplayRichTextBox.AppendText("   SmartOne C/Solar: Accelerometer Sensor Sensitivity - " + ((passedS1CMotionCOLParameters.MotionBitFlagsC & 0x7C) >> 2) + "\n");
                parametersDisplayRichTextBox.AppendText("   Time to be in a State Of Vibration - " + passedMotionCOLParameters.Attack + " min(s)\n");
                parametersDisplayRichTextBox.AppendText("   Time to be in a State Of Lacking Vibration - " + passedMotionCOLParameters.Decay + " min(s)\n\n");
                this.ModifyRTBFont(8, FontStyle.Bold);
                parametersDisplayRichTextBox.AppendText("Outside Change of Location Area In Motion Message Interval:\n");
                this.ModifyRTBFont(8, FontStyle.Regular);
                // Only the B InMotionInterval is used here. The C parameters' interval is not read
                // in this mode.
                if (passedMotionCOLParameters.InMotionInterval > 0)
                {
                    days = Convert.ToInt32(Math.Floor(Convert.ToDecimal(passedMotionCOLParameters.InMotionInterval) / CONST_Int.MINUTE_DAY));
                    hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedMotionCOLParameters.InMotionInterval) -
                            (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                    minutes = Convert.ToInt32(Convert.ToDecimal(passedMotionCOLParameters.InMotionInterval) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                    parametersDisplayRichTextBox.AppendText("   " + days + " day(s), " + hours + " hour(s), " + minutes + " min(s)\n\n");
                }
                else
                {
                    parametersDisplayRichTextBox.AppendText("   Outside Change of Location Area In Motion Message Interval Disabled\n\n");
                }
                this.ModifyRTBFont(8, FontStyle.Bold);
                parametersDisplayRichTextBox.AppendText("Outside Change of Location Area At Rest Message Interval:\n");
                this.ModifyRTBFont(8, FontStyle.Regular);
                // The at-rest interval is Interval1, the same value that Standard Messaging shows
                // as its interval report.
                if (passedGeminiConfigParameters.Interval1 > 0)
                {
                    days = Convert.ToInt32(Math.Floor(Convert.ToDecimal(passedGeminiConfigParameters.Interval1) / CONST_Int.MINUTE_DAY));
                    hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedGeminiConfigParameters.Interval1) -
                            (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                    minutes = Convert.ToInt32(Convert.ToDecimal(passedGeminiConfigParameters.Interval1) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                    parametersDisplayRichTextBox.AppendText("   " + days + " day(s), " + hours + " hour(s), " + minutes + " min(s)\n\n");
                }
                else
                {
                    parametersDisplayRichTextBox.AppendText("   Outside Change of Location Area At Rest Message Interval Disabled\n\n");
                }
            }
            else if (myStatesOfOperation >= 0x02 || myStatesOfOperationC >= 0x02)
            {
                parametersDisplayRichTextBox.SelectionFont = new Font(this.parametersDisplayRichTextBox.SelectionFont.FontFamily, 10, this.parametersDisplayRichTextBox.SelectionFont.Style ^ FontStyle.Bold);
                parametersDisplayRichTextBox.SelectedText = "SMART";
                parametersDisplayRichTextBox.SelectionFont = new Font(this.parametersDisplayRichTextBox.SelectionFont.FontFamily, 10, this.parametersDisplayRichTextBox.SelectionFont.Style ^ FontStyle.Bold);
                parametersDisplayRichTextBox.AppendText("ONE Configuration - Reduced Messaging\n\n");
                parametersDisplayRichTextBox.SelectionFont = new Font(this.parametersDisplayRichTextBox.SelectionFont.FontFamily, 8, FontStyle.Regular);
                this.ModifyRTBFont(8, FontStyle.Bold);
                parametersDisplayRichTextBox.AppendText("Asset Re-Centering Message:\n");
                this.ModifyRTBFont(8, FontStyle.Regular);
                parametersDisplayRichTextBox.AppendText("   Asset");
                // Both values are 2 or 3 here. If either is 2 the text says " will not ".
                // Otherwise both are 3 and it says " will ". One of the two words is therefore
                // always written; for example, B = 3 and C = 2 gives "will not".
                if ((passedMotionCOLParameters.MotionBitFlags & 0x03) == 0x02 ||
                    (passedS1CMotionCOLParameters.MotionBitFlagsC & 0x03) == 0x02)
                {
                    parametersDisplayRichTextBox.AppendText(" will not ");
                }
                else if ((passedMotionCOLParameters.MotionBitFlags & 0x03) == 0x03 ||
                         (passedS1CMotionCOLParameters.MotionBitFlagsC & 0x03) == 0x03)
                {
                    parametersDisplayRichTextBox.AppendText(" will ");
                }
                parametersDisplayRichTextBox.AppendText("send a message when it is determined to be At Rest outside its Change of Location Area\n\n");
                this.ModifyRTBFont(8, FontStyle.Bold);
                parametersDisplayRichTextBox.AppendText("Change of Location Range:\n");
                this.ModifyRTBFont(8, FontStyle.Regular);
                parametersDisplayRichTextBox.AppendText("   Change of Location Range - " + passedMotionCOLParameters.COLSquareSize + " meters\n\n");
                this.ModifyRTBFont(8, FontStyle.Bold);
                parametersDisplayRichTextBox.AppendText("Inside Change of Location Area Message Interval:\n");
                this.ModifyRTBFont(8, FontStyle.Regular);
                // As in Theft Alert, only a positive InCOLSOLVInterval gets a split.
                if (passedMotionCOLParameters.InCOLSOLVInterval > 0)
                {
                    days = Convert.ToInt32(Math.Floor(Convert.ToDecimal(passedMotionCOLParameters.InCOLSOLVInterval) / CONST_Int.MINUTE_DAY));
                    hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedMotionCOLParameters.InCOLSOLVInterval) -
                            (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                    minutes = Convert.ToInt32(Convert.ToDecimal(passedMotionCOLParameters.InCOLSOLVInterval) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                    parametersDisplayRichTextBox.AppendText("   " + days + " day(s), " + hours + " hour(s), " + minutes + " min(s)\n\n");
                }
                else
                {
                    parametersDisplayRichTextBox.AppendText("   Inside Change of Location Message Area Interval Disabled\n\n");
                }
                this.ModifyRTBFont(8, FontStyle.Bold);
                parametersDisplayRichTextBox.AppendText("Inside Change of Location Area Position Check Interval while in a State of Vibration:\n");
                this.ModifyRTBFont(8, FontStyle.Regular);
                // Again, no positive check, so zero prints an all-zero split.
                days = Convert.ToInt32(Math.Floor(Convert.ToDecimal(passedMotionCOLParameters.InCOLSOVInterval) / CONST_Int.MINUTE_DAY));
                hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedMotionCOLParameters.InCOLSOVInterval) - (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                minutes = Convert.ToInt32(Convert.ToDecimal(passedMotionCOLParameters.InCOLSOVInterval) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                parametersDisplayRichTextBox.AppendText("   " + days + " day(s), " + hours + " hour(s), " + minutes + " min(s)\n\n");
                this.ModifyRTBFont(8, FontStyle.Bold);
                parametersDisplayRichTextBox.AppendText("Motion Parameters:\n");
                this.ModifyRTBFont(8, FontStyle.Regular);
                parametersDisplayRichTextBox.AppendText("   SmartOne B: Vibration Sensor Sensitivity - " + ((passedMotionCOLParameters.MotionBitFlags & 0x7C) >> 2) + "\n");
                parametersDisplayRichTextBox.AppendText("   SmartOne C/Solar: Accelerometer Sensor Sensitivity - " + ((passedS1CMotionCOLParameters.MotionBitFlagsC & 0x7C) >> 2) + "\n");
                parametersDisplayRichTextBox.AppendText("   Time to be in a State of Vibration - " + passedMotionCOLParameters.Attack + " min(s)\n");
                parametersDisplayRichTextBox.AppendText("   Time to be in a State of Lacking Vibration - " + passedMotionCOLParameters.Decay + " min(s)\n\n");
                this.ModifyRTBFont(8, FontStyle.Bold);
                parametersDisplayRichTextBox.AppendText("Outside Change of Location Area In Motion Message Interval:\n");
                this.ModifyRTBFont(8, FontStyle.Regular);
                // Reduced Messaging ends with this in-motion section and has no at-rest interval
                // section. Only the B InMotionInterval is read.
                if (passedMotionCOLParameters.InMotionInterval > 0)
                {
                    days = Convert.ToInt32(Math.Floor(Convert.ToDecimal(passedMotionCOLParameters.InMotionInterval) / CONST_Int.MINUTE_DAY));
                    hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedMotionCOLParameters.InMotionInterval) -
                            (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                    minutes = Convert.ToInt32(Convert.ToDecimal(passedMotionCOLParameters.InMotionInterval) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                    parametersDisplayRichTextBox.AppendText("   " + days + " day(s), " + hours + " hour(s), " + minutes + " min(s)\n\n");
                }
                else
                {
                    parametersDisplayRichTextBox.AppendText("   Outside Change of Location Area In Motion Message Interval Disabled\n\n");
                }
            }

            // Input 1
            this.ModifyRTBFont(8, FontStyle.Bold);
            // The input, device, battery, diagnostic and Solar sections below are written after
            // whichever mode section ran, or after none of them.
            parametersDisplayRichTextBox.AppendText("Input 1 Parameters:\n");
            this.ModifyRTBFont(8, FontStyle.Regular);
            // Input1Setup bits as the code reads them: 0x03 reports transitions (3 both, 2 open, 1
            // closed), 0x04 set means Without GPS, 0x40 enables the undesired-state timer with
            // 0x80 choosing Open, 0x08 accumulates time, 0x20 counts events, and 0x10 gives the
            // open/closed sense for both. 0x28 is 0x20 | 0x08, so the block is written when any
            // feature is on; otherwise only a single Disabled line is written.
            if ((passedGeminiConfigParameters.Input1Setup & 0x03) != 0x00 || (passedGeminiConfigParameters.Input1Setup & 0x40) > 0 || (passedGeminiConfigParameters.Input1Setup & 0x28) > 0)
            {
                //Write the description of the input
                if ((passedGeminiConfigParameters.Input1Setup & 0x03) == 0x03)
                {
                    parametersDisplayRichTextBox.AppendText("   Report on Open and Closed Transitions ");
                }
                else if ((passedGeminiConfigParameters.Input1Setup & 0x03) == 0x02)
                {
                    parametersDisplayRichTextBox.AppendText("   Report on Open Transitions ");
                }
                else if ((passedGeminiConfigParameters.Input1Setup & 0x03) == 0x01)
                {
                    parametersDisplayRichTextBox.AppendText("   Report on Closed Transitions ");
                }
                // When the low two bits are 0 but another feature enabled the block, the first
                // line reports transitions disabled instead of a GPS choice.
                if ((passedGeminiConfigParameters.Input1Setup & 0x03) > 0)
                {
                    if ((passedGeminiConfigParameters.Input1Setup & 0x04) > 0)
                    {
                        parametersDisplayRichTextBox.AppendText("Without GPS\n");
                    }
                    else
                    {
                        parametersDisplayRichTextBox.AppendText("With GPS\n");
                    }
                }
                else
                {
                    parametersDisplayRichTextBox.AppendText("   Report on Input 1 Transition Disabled\n");
                }
                //Verify Undesired Input State Checkbox
                if ((passedGeminiConfigParameters.Input1Setup & 0x40) > 0)
                {
                    parametersDisplayRichTextBox.AppendText("   Enter Undesired Input State Interval when Input 1 is in the ");
                    // Bit 0x80 set names the Open position and clear names Closed.
                    if ((passedGeminiConfigParameters.Input1Setup & 0x80) > 0)
                    {
                        parametersDisplayRichTextBox.AppendText("Open Position\n");
                    }
                    else
                    {
                        parametersDisplayRichTextBox.AppendText("Closed Position\n");
                    }
                    parametersDisplayRichTextBox.AppendText("   Undesired Input State Interval:  ");
                    // ContactNotNormalInterval is one value shared by Input 1, Input 2 and
                    // vibration as input, so each enabled undesired-state line shows the same
                    // split. There is no zero check: an enabled timer with 0 prints all zeros.
                    days = Convert.ToInt32(Math.Floor(Convert.ToDecimal(passedGeminiConfigParameters.ContactNotNormalInterval) / CONST_Int.MINUTE_DAY));
                    hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedGeminiConfigParameters.ContactNotNormalInterval) - (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                    minutes = Convert.ToInt32(Convert.ToDecimal(passedGeminiConfigParameters.ContactNotNormalInterval) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                    parametersDisplayRichTextBox.AppendText(days + " day(s), " + hours + " hour(s), " + minutes + " min(s)\n");
                }
                else
                {
                    parametersDisplayRichTextBox.AppendText("   Undesired Input State Interval Disabled\n");
                }
                //Verify Accumulate Counter
                if ((passedGeminiConfigParameters.Input1Setup & 0x08) != 0x00)
                {
                    parametersDisplayRichTextBox.AppendText("   Accumulate Time when Input 1 is in the ");
                    // Accumulate time and count events both read bit 0x10. When both are on, they
                    // name the same side: Open with Opens, or Closed with Closes.
                    if ((passedGeminiConfigParameters.Input1Setup & 0x10) > 0)
                    {
                        parametersDisplayRichTextBox.AppendText("Open Position\n");
                    }
                    else
                    {
                        parametersDisplayRichTextBox.AppendText("Closed Position\n");
                    }
                    if (passedAccumCountParameters.Contact1AccumModulo > 0)
                    {
                        // The modulo is shown divided by 6 and labelled as hours, so 12 shows as 2
                        // Hour(s). A modulo of 0 adds no line.
                        parametersDisplayRichTextBox.AppendText("   Send Accumulate/Count Message every " + (passedAccumCountParameters.Contact1AccumModulo / 6) + " Hour(s) of Accumulation\n");
                    }
                }
                else
                {
                    parametersDisplayRichTextBox.AppendText("   Accumulate Time Disabled\n");
                }
                //Verify Event Counter
                if ((passedGeminiConfigParameters.Input1Setup & 0x20) > 0)
                {
                    parametersDisplayRichTextBox.AppendText("   Count Events when Input 1 ");
                    if ((passedGeminiConfigParameters.Input1Setup & 0x10) > 0)
                    {
                        parametersDisplayRichTextBox.AppendText("Opens\n");
                    }
                    else
                    {
                        parametersDisplayRichTextBox.AppendText("Closes\n");
                    }
                    if (passedAccumCountParameters.Contact1CountModulo > 0)
                    {
                        // The count modulo is printed as stored. A value of 0 adds no line.
                        parametersDisplayRichTextBox.AppendText("   Send Accumulate/Count Message every " + passedAccumCountParameters.Contact1CountModulo + " Event(s)\n");
                    }
                }
                else
                {
                    parametersDisplayRichTextBox.AppendText("   Count Events Disabled\n");
                }
                //Verify Reporting On Interval
                if (passedAccumCountParameters.AccumTXRate > 0 && passedAccumCountParameters.AccumTXRate < 65535)
                {
                    parametersDisplayRichTextBox.AppendText("   Accumulate/Count Message Interval:  ");
                    days = Convert.ToInt32(Math.Floor(Convert.ToDecimal(passedAccumCountParameters.AccumTXRate) / CONST_Int.MINUTE_DAY));
                    hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedAccumCountParameters.AccumTXRate) -
                            (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                    minutes = Convert.ToInt32(Convert.ToDecimal(passedAccumCountParameters.AccumTXRate) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                    parametersDisplayRichTextBox.AppendText(days + " day(s), " + hours + " hour(s), " + minutes + " min(s)\n");
                }
                else if (passedAccumCountParameters.MessageTypeToD01 > 0 || passedAccumCountParameters.MessageTypeToD23 > 0 || passedAccumCountParameters.MessageTypeToD45 > 0 || passedAccumCountParameters.MessageTypeToD67 > 0 || passedAccumCountParameters.MessageTypeToD89 > 0 || passedAccumCountParameters.MessageTypeToD1011 > 0)
                {
                    parametersDisplayRichTextBox.AppendText("   Accumulate/Count Message in Time of Day Mode\n");
                }
                else
                {
                    parametersDisplayRichTextBox.AppendText("   Accumulate/Count Message Interval Disabled\n");
                }
            }
            else
            {
                parametersDisplayRichTextBox.AppendText("   Input 1 Disabled\n");
            }
            // The input type line comes from the caller's flag. It is written even when the input
            // itself is disabled.
            if (isInput1Wet)
            {
                parametersDisplayRichTextBox.AppendText("   Input 1 Type: Wetted Voltage\n");
            }
            else
            {
                parametersDisplayRichTextBox.AppendText("   Input 1 Type: Dry Contact\n");
            }
            // Input 2
            this.ModifyRTBFont(8, FontStyle.Bold);
            parametersDisplayRichTextBox.AppendText("Input 2 Parameters:\n");
            this.ModifyRTBFont(8, FontStyle.Regular);
            // Input2Setup uses the same bit layout as Input1Setup, and the block below mirrors the
            // Input 1 block line for line.
            if ((passedGeminiConfigParameters.Input2Setup & 0x03) != 0x00 || (passedGeminiConfigParameters.Input2Setup & 0x40) > 0 || (passedGeminiConfigParameters.Input2Setup & 0x28) > 0)
            {
                //Write the description of the input
                if ((passedGeminiConfigParameters.Input2Setup & 0x03) == 0x03)
                {
                    parametersDisplayRichTextBox.AppendText("   Report on Open and Closed Transitions ");
                }
                else if ((passedGeminiConfigParameters.Input2Setup & 0x03) == 0x02)
                {
                    parametersDisplayRichTextBox.AppendText("   Report on Open Transitions ");
                }
                else if ((passedGeminiConfigParameters.Input2Setup & 0x03) == 0x01)
                {
                    parametersDisplayRichTextBox.AppendText("   Report on Closed Transitions ");
                }
                if ((passedGeminiConfigParameters.Input2Setup & 0x03) > 0)
                {
                    if ((passedGeminiConfigParameters.Input2Setup & 0x04) > 0)
                    {
                        parametersDisplayRichTextBox.AppendText("Without GPS\n");
                    }
                    else
                    {
                        parametersDisplayRichTextBox.AppendText("With GPS\n");
                    }
                }
                else
                {
                    parametersDisplayRichTextBox.AppendText("   Report on Input 2 Transition Disabled\n");
                }
                // Verify Undesired Input State Interval Checkbox
                if ((passedGeminiConfigParameters.Input2Setup & 0x40) > 0)
                {
                    parametersDisplayRichTextBox.AppendText("   Enter Undesired Input State Interval when Input 2 is in the ");
                    if ((passedGeminiConfigParameters.Input2Setup & 0x80) > 0)
                    {
                        parametersDisplayRichTextBox.AppendText("Open Position\n");
                    }
                    else
                    {
                        parametersDisplayRichTextBox.AppendText("Closed Position\n");
                    }
                    parametersDisplayRichTextBox.AppendText("   Undesired Input State Interval:  ");
                    // This is the same shared ContactNotNormalInterval used by Input 1, so the two
                    // inputs always show the same undesired-state interval.
                    days = Convert.ToInt32(Math.Floor(Convert.ToDecimal(passedGeminiConfigParameters.ContactNotNormalInterval) / CONST_Int.MINUTE_DAY));
                    hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedGeminiConfigParameters.ContactNotNormalInterval) - (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                    minutes = Convert.ToInt32(Convert.ToDecimal(passedGeminiConfigParameters.ContactNotNormalInterval) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                    parametersDisplayRichTextBox.AppendText(days + " day(s), " + hours + " hour(s), " + minutes + " min(s)\n");
                }
                else
                {
                    parametersDisplayRichTextBox.AppendText("   Undesired Input State Interval Disabled\n");
                }
                //Verify Accumulate Counter
                if ((passedGeminiConfigParameters.Input2Setup & 0x08) > 0)
                {
                    parametersDisplayRichTextBox.AppendText("   Accumulate Time when Input 2 is in the ");
                    if ((passedGeminiConfigParameters.Input2Setup & 0x10) > 0)
                    {
                        parametersDisplayRichTextBox.AppendText("Open Position\n");
                    }
                    else
                    {
                        parametersDisplayRichTextBox.AppendText("Closed Position\n");
                    }
                    if (passedAccumCountParameters.Contact2AccumModulo > 0)
                    {
                        // Like Input 1, the Input 2 accumulate modulo is shown divided by 6 as
                        // hours.
                        parametersDisplayRichTextBox.AppendText("   Send Accumulate/Count Message every " + (passedAccumCountParameters.Contact2AccumModulo / 6) + " Hour(s) of Accumulation\n");
                    }
                }
                else
                {
                    parametersDisplayRichTextBox.AppendText("   Accumulate Time Disabled\n");
                }
                //Verify Event Counter
                if ((passedGeminiConfigParameters.Input2Setup & 0x20) > 0)
                {
                    parametersDisplayRichTextBox.AppendText("   Count Events when Input 2 ");
                    if ((passedGeminiConfigParameters.Input2Setup & 0x10) > 0)
                    {
                        parametersDisplayRichTextBox.AppendText("Opens\n");
                    }
                    else
                    {
                        parametersDisplayRichTextBox.AppendText("Closes\n");
                    }
                    if (passedAccumCountParameters.Contact2CountModulo > 0)
                    {
                        parametersDisplayRichTextBox.AppendText("   Send Accumulate/Count Message every " + passedAccumCountParameters.Contact2CountModulo + " Event(s)\n");
                    }
                }
                else
                {
                    parametersDisplayRichTextBox.AppendText("   Count Events Disabled\n");
                }
                //Verify Reporting On Interval
                if (passedAccumCountParameters.AccumTXRate > 0 && passedAccumCountParameters.AccumTXRate < 65535)
                {
                    parametersDisplayRichTextBox.AppendText("   Accumulate/Count Message Interval:  ");
                    days = Convert.ToInt32(Math.Floor(Convert.ToDecimal(passedAccumCountParameters.AccumTXRate) / CONST_Int.MINUTE_DAY));
                    hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedAccumCountParameters.AccumTXRate) -
                            (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                    minutes = Convert.ToInt32(Convert.ToDecimal(passedAccumCountParameters.AccumTXRate) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                    parametersDisplayRichTextBox.AppendText(days + " day(s), " + hours + " hour(s), " + minutes + " min(s)\n");
                }
                else
                {
                    if (passedAccumCountParameters.MessageTypeToD01 > 0 || passedAccumCountParameters.MessageTypeToD23 > 0 || passedAccumCountParameters.MessageTypeToD45 > 0 || passedAccumCountParameters.MessageTypeToD67 > 0 || passedAccumCountParameters.MessageTypeToD89 > 0 || passedAccumCountParameters.MessageTypeToD1011 > 0)
                    {
                        parametersDisplayRichTextBox.AppendText("   Accumulate/Count Message in Time of Day Mode\n");
                    }
                    else
                    {
                        parametersDisplayRichTextBox.AppendText("   Accumulate/Count Message Interval Disabled\n");
                    }
                }
            }
            else
            {
                parametersDisplayRichTextBox.AppendText("   Input 2 Disabled\n");
            }
            // The extra newline after the type line closes the whole input block with a blank
            // line.
            if (isInput2Wet)
            {
                parametersDisplayRichTextBox.AppendText("   Input 2 Type: Wetted Voltage\n\n");
            }
            else
            {
                parametersDisplayRichTextBox.AppendText("   Input 2 Type: Dry Contact\n\n");
            }

            // 0x4B covers 0x40, 0x08 and 0x03, the same bits the inner test checks. When none of
            // them is set, the whole vibration section, heading included, is left out. Bit 0x20
            // (event counting) takes no part in this section.
            if ((passedAccumCountParameters.VibInputSetup & 0x4B) > 0)
            {
                // Vibration as Input
                this.ModifyRTBFont(8, FontStyle.Bold);
                parametersDisplayRichTextBox.AppendText("Vibration as Input Parameters:\n");
                this.ModifyRTBFont(8, FontStyle.Regular);
                if ((passedAccumCountParameters.VibInputSetup & 0x03) != 0x00 || (passedAccumCountParameters.VibInputSetup & 0x40) > 0 || (passedAccumCountParameters.VibInputSetup & 0x08) > 0)
                {
                    //Write the description of the input
                    if ((passedAccumCountParameters.VibInputSetup & 0x03) == 0x03)
                    {
                        parametersDisplayRichTextBox.AppendText("   Report when unit Enters and Exits Vibration ");
                    }
                    else if ((passedAccumCountParameters.VibInputSetup & 0x03) == 0x02)
                    {
                        parametersDisplayRichTextBox.AppendText("   Report when unit Exits Vibration ");
                    }
                    else if ((passedAccumCountParameters.VibInputSetup & 0x03) == 0x01)
                    {
                        parametersDisplayRichTextBox.AppendText("   Report when unit Enters Vibration ");
                    }
                    if ((passedAccumCountParameters.VibInputSetup & 0x03) > 0)
                    {
                        if ((passedAccumCountParameters.VibInputSetup & 0x04) > 0)
                        {
                            parametersDisplayRichTextBox.AppendText("Without GPS\n");
                        }
                        else
                        {
                            parametersDisplayRichTextBox.AppendText("With GPS\n");
                        }
                    }
                    else
                    {
                        parametersDisplayRichTextBox.AppendText("   Report on Vibration Transition Disabled\n");
                    }
                    // Verify Undesired Input State Interval Checkbox
                    if ((passedAccumCountParameters.VibInputSetup & 0x40) > 0)
                    {
                        parametersDisplayRichTextBox.AppendText("   Enter Undesired Input State Interval when unit is in a ");
                        // Bit 0x80 set names a State of Lacking Vibration and clear names a State
                        // of Vibration. Bit 0x10 gives the same choice for accumulation below.
                        if ((passedAccumCountParameters.VibInputSetup & 0x80) > 0)
                        {
                            parametersDisplayRichTextBox.AppendText("State of Lacking Vibration\n");
                        }
                        else
                        {
                            parametersDisplayRichTextBox.AppendText("State of Vibration\n");
                        }
                        parametersDisplayRichTextBox.AppendText("   Undesired Input State Interval:  ");
                        // This is the same ContactNotNormalInterval from the Gemini parameters
                        // that both inputs print.
                        days = Convert.ToInt32(Math.Floor(Convert.ToDecimal(passedGeminiConfigParameters.ContactNotNormalInterval) / CONST_Int.MINUTE_DAY));
                        hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedGeminiConfigParameters.ContactNotNormalInterval) - (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                        minutes = Convert.ToInt32(Convert.ToDecimal(passedGeminiConfigParameters.ContactNotNormalInterval) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                        parametersDisplayRichTextBox.AppendText(days + " day(s), " + hours + " hour(s), " + minutes + " min(s)\n");
                    }
                    else
                    {
                        parametersDisplayRichTextBox.AppendText("   Undesired Input State Interval Disabled\n");
                    }
                    //Verify Accumulate Counter
                    if ((passedAccumCountParameters.VibInputSetup & 0x08) > 0)
                    {
                        parametersDisplayRichTextBox.AppendText("   Accumulate Time when unit is in a ");
                        if ((passedAccumCountParameters.VibInputSetup & 0x10) > 0)
                        {
                            parametersDisplayRichTextBox.AppendText("State of Lacking Vibration\n");
                        }
                        else
                        {
                            parametersDisplayRichTextBox.AppendText("State of Vibration\n");
                        }
                        if (passedAccumCountParameters.VibrationAccumModulo > 0)
                        {
                            // Like the inputs, the vibration modulo is shown divided by 6 as
                            // hours, and 0 adds no line.
                            parametersDisplayRichTextBox.AppendText("   Send Accumulate Message every " + (passedAccumCountParameters.VibrationAccumModulo / 6) + " Hour(s) of Accumulation\n");
                        }
                    }
                    else
                    {
                        parametersDisplayRichTextBox.AppendText("   Accumulate Time Disabled\n");
                    }
                    // Unlike the input sections, any non-zero rate takes this path. The inner
                    // range test then writes a split only for 1 to 65534, so 65535 writes no line
                    // here. Only a rate of 0 reaches the time-of-day check.
                    if (passedAccumCountParameters.AccumTXRate != 0)
                    {
                        if (passedAccumCountParameters.AccumTXRate > 0 && passedAccumCountParameters.AccumTXRate < 65535)
                        {
                            parametersDisplayRichTextBox.AppendText("   Accumulate Message Interval:  ");
                            days = Convert.ToInt32(Math.Floor(Convert.ToDecimal(passedAccumCountParameters.AccumTXRate) / CONST_Int.MINUTE_DAY));
                            hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedAccumCountParameters.AccumTXRate) - (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                            minutes = Convert.ToInt32(Convert.ToDecimal(passedAccumCountParameters.AccumTXRate) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                            parametersDisplayRichTextBox.AppendText(days + " day(s), " + hours + " hour(s), " + minutes + " min(s)\n\n");
                        }
                    }
                    else
                    {
                        if (passedAccumCountParameters.MessageTypeToD01 > 0 || passedAccumCountParameters.MessageTypeToD23 > 0 || passedAccumCountParameters.MessageTypeToD45 > 0 || passedAccumCountParameters.MessageTypeToD67 > 0 || passedAccumCountParameters.MessageTypeToD89 > 0 || passedAccumCountParameters.MessageTypeToD1011 > 0)
                        {
                            parametersDisplayRichTextBox.AppendText("   Accumulate/Count Message in Time of Day Mode\n");
                        }
                        else
                        {
                            parametersDisplayRichTextBox.AppendText("   Accumulate/Count Message Interval Disabled\n\n");
                        }
                    }
                }
                else
                {
                    parametersDisplayRichTextBox.AppendText("   Vibration as Input Disabled\n\n");
                }
            }
            // Device Turned On
            this.ModifyRTBFont(8, FontStyle.Bold);
            parametersDisplayRichTextBox.AppendText("Device Turned On Message:\n");
            this.ModifyRTBFont(8, FontStyle.Regular);
            // Bit 0x10 of Channel_Interval controls the Device Turned On message. This is a
            // different bit from the 0x80 that picks time-of-day reporting.
            if ((passedGeminiConfigParameters.Channel_Interval & 0x10) > 0)
            {
                parametersDisplayRichTextBox.AppendText("   Device Turned On Message Enabled\n\n");
            }
            else
            {
                parametersDisplayRichTextBox.AppendText("   Device Turned On Message Disabled\n\n");
            }
            // Replace Battery Message/Low Battery Alarm
            this.ModifyRTBFont(8, FontStyle.Bold);
            parametersDisplayRichTextBox.AppendText("Replace Battery Message Interval:\n");
            this.ModifyRTBFont(8, FontStyle.Regular);
            // ReplaceBatteryInterval uses the shared split when positive. Zero or less prints
            // Disabled.
            if (passedMotionCOLParameters.ReplaceBatteryInterval > 0)
            {
                days = Convert.ToInt32(Math.Floor(Convert.ToDecimal(passedMotionCOLParameters.ReplaceBatteryInterval) / CONST_Int.MINUTE_DAY));
                hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedMotionCOLParameters.ReplaceBatteryInterval) -
                        (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                minutes = Convert.ToInt32(Convert.ToDecimal(passedMotionCOLParameters.ReplaceBatteryInterval) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                parametersDisplayRichTextBox.AppendText("   " + days + " day(s), " + hours + " hour(s), " + minutes + " min(s)\n\n");
            }
            else
            {
                parametersDisplayRichTextBox.AppendText("   Replace Battery Message Disabled\n\n");
            }
            // Diagnostic Message
            this.ModifyRTBFont(8, FontStyle.Bold);
            parametersDisplayRichTextBox.AppendText("Diagnostic Message Interval:\n");
            this.ModifyRTBFont(8, FontStyle.Regular);
            // StatisticsInterval uses the shared split when positive, and the Diagnostic line is
            // written without a trailing newline.
            if (passedMotionCOLParameters.StatisticsInterval > 0)
            {
                days = Convert.ToInt32(Math.Floor(Convert.ToDecimal(passedMotionCOLParameters.StatisticsInterval) / CONST_Int.MINUTE_DAY));
                hours = Convert.ToInt32(Math.Floor((Convert.ToDecimal(Convert.ToDecimal(passedMotionCOLParameters.StatisticsInterval) -
                        (days * CONST_Int.MINUTE_DAY)) / CONST_Int.MINUTE_HOUR)));
                minutes = Convert.ToInt32(Convert.ToDecimal(passedMotionCOLParameters.StatisticsInterval) - (days * CONST_Int.MINUTE_DAY) - (hours * CONST_Int.MINUTE_HOUR));
                parametersDisplayRichTextBox.AppendText("   " + days + " day(s), " + hours + " hour(s), " + minutes + " min(s)");
            }
            else
            {
                parametersDisplayRichTextBox.AppendText("   Diagnostic Message Disabled");
            }
            //SolarUnit(SmartOne S) Parameters
            this.ModifyRTBFont(8, FontStyle.Bold);
            // The leading "\n\n" ends the unterminated Diagnostic line and adds a blank line, so
            // this heading must stay directly after that section. The Solar section is always
            // written.
            parametersDisplayRichTextBox.AppendText("\n\nSmartOne Solar Parameters:\n");
            this.ModifyRTBFont(8, FontStyle.Regular);
            if (isPinPowerSelected)
            {
                parametersDisplayRichTextBox.AppendText("   Pin 1 Power Enabled.\n");
            }
            else
            {
                parametersDisplayRichTextBox.AppendText("   Pin 1 Power Disabled.\n");
            }
            if (isBeaconing)
            {
                parametersDisplayRichTextBox.AppendText("   Beaconing Mode On.\n");
            }
            else
            {
                parametersDisplayRichTextBox.AppendText("   Beaconing Mode Off.\n");
            }
            // The AirFinder line appears only when isAuthenticated is true. Otherwise nothing
            // about AirFinder is written, whatever isAirFinder holds.
            if (isAuthenticated)
            {
                if (isAirFinder)
                {
                    parametersDisplayRichTextBox.AppendText("   AirFinder is Enabled.\n");
                }
                else
                {
                    parametersDisplayRichTextBox.AppendText("   AirFinder is Disabled.\n");
                }
            }
            // The SmartOne C section appears when GPS is on, or when it is off but
            // isAuthenticatedForGPS is true. With GPS off and no GPS authentication, nothing more
            // is written.
            if (isGPSOn)
            {
                // SMARTONE C Parameters
                this.ModifyRTBFont(8, FontStyle.Bold);
                parametersDisplayRichTextBox.AppendText("\n\nSmartOne C Parameters:\n");
                parametersDisplayRichTextBox.AppendText("   Continuous GPS is Enabled.\n\n");
            }
            else
            {
                if (!isGPSOn && isAuthenticatedForGPS)
                {
                    this.ModifyRTBFont(8, FontStyle.Bold);
                    parametersDisplayRichTextBox.AppendText("\n\nSmartOne C Parameters:\n");
                    parametersDisplayRichTextBox.AppendText("   Continuous GPS is Disabled.\n\n");
                }
            }
        }
        #region General Methods
        /// <summary>
        /// RichTextBox function to changes Font styles(Bold, Italic or Regular) for specified text strings.
        /// </summary>
        /// <param name="size">The size of the font</param>
        /// <param name="myFS">The style of the font</param>
        private void ModifyRTBFont(float size, FontStyle myFS)
        {
            // Keeps the family of the current selection font and replaces only its size and style.
            // The report relies on the next appended run taking this font, which is how each
            // heading becomes bold and each value line regular.
            parametersDisplayRichTextBox.SelectionFont = new Font(this.parametersDisplayRichTextBox.SelectionFont.FontFamily, size, myFS);
        }
        #endregion
        #region Event Handlers
        private void displayParametersForm_Load(object sender, EventArgs e)
        {
            // Brings the form to the front with focus. Select(0, 0) then leaves an empty selection
            // at the start of the text instead of any highlighted range.
            this.Activate();
            parametersDisplayRichTextBox.Select(0, 0);
        }
        /// <summary>
        /// Function grabs richTextBox text from string. 
        /// </summary>
        void OnBeginPrint(object sender, PrintEventArgs e)
        {
            // Runs once per print job, before any page is drawn. It resets linesPrinted to 0 so a
            // second job starts again from the first line, and it stores a fresh snapshot of the
            // text in lines.
            char[] param = { '\n' };

            linesPrinted = 0;
            // When the user chose Selection in the print dialog, only the highlighted text is
            // printed. Any other range prints the whole report.
            if (configPrintDialog.PrinterSettings.PrintRange == PrintRange.Selection)
            {
                // Splitting on '\n' gives one entry per line. A trailing '\n' leaves a final empty
                // entry, which prints as a blank line.
                lines = parametersDisplayRichTextBox.SelectedText.Split(param);
            }
            else
            {
                lines = parametersDisplayRichTextBox.Text.Split(param);
            }

            // Trim trailing carriage returns
            int i = 0; char[] paramTrim = { '\r' };
            // Strips '\r' from the end of each entry, so "a\r\nb" splits into "a\r" and "b" and
            // ends up as "a" and "b". Writing array elements during foreach is allowed, so
            // lines[i++] replaces each entry in place.
            foreach (string s in lines)
            {
                lines[i++] = s.TrimEnd(paramTrim);
            }
        }
        void OnPrintPage(object sender, PrintPageEventArgs e)
        {
            // Every page starts drawing at the top-left corner of the page's margin bounds.
            int x = e.MarginBounds.Left;
            int y = e.MarginBounds.Top;
            // linesPrinted persists between PrintPage calls, so each page resumes where the
            // previous one stopped. The brush is released when the page is done.
            using (Brush brush = new SolidBrush(parametersDisplayRichTextBox.ForeColor))
            while (linesPrinted < lines.Length)
            {
                // Each entry is drawn on one line with the box's font and colour. A long entry is
                // not wrapped onto the next line.
                e.Graphics.DrawString(lines[linesPrinted++],
                      parametersDisplayRichTextBox.Font, brush, x, y);
                // The step is a fixed 15 units whatever the font height. Example: with a top
                // margin of 100 and a bottom of 1000, y is 100 + 15n after n lines and reaches
                // 1000 after the 60th, so a page holds 60 lines.
                y += 15;
                if (y >= e.MarginBounds.Bottom)
                {
                    // Asks the print document for another PrintPage call. That call resumes from
                    // linesPrinted, which this call has already advanced past the last line drawn.
                    e.HasMorePages = true;
                    return;
                }
            }
            // Every line has been drawn, so the job ends after this page.
            e.HasMorePages = false;
        }
        private void printParametersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // UseEXDialog selects the newer style of Windows print dialog. Document is assigned
            // again so the dialog's settings, including the Selection choice, belong to the
            // document that OnBeginPrint reads.
            configPrintDialog.UseEXDialog = true;
            configPrintDialog.Document = configPrintDocument;

            if (configPrintDialog.ShowDialog() == DialogResult.OK)
            {
                // Runs only when the user confirms. Print raises BeginPrint and then PrintPage
                // until HasMorePages is false, which drives the two handlers above.
                this.configPrintDocument.Print();
            }
        }
        private void saveTextToFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The using block disposes the dialog when the handler ends. AddExtension with
            // DefaultExt adds ".rtf" when the user types a name without an extension, and
            // RestoreDirectory puts the process's current directory back after the dialog closes.
            using (SaveFileDialog fileSaved = new SaveFileDialog())
            {
                fileSaved.AddExtension = true;
                fileSaved.DefaultExt = "rtf";
                fileSaved.Filter = "Rich Text File|*.rtf";
                fileSaved.InitialDirectory = "C:/";
                fileSaved.RestoreDirectory = true;
                fileSaved.Title = "Save Configuration as Rich Text File";
                if (fileSaved.ShowDialog() == DialogResult.OK)
                {
                    // The RichText stream type keeps the bold headings and font sizes built in the
                    // constructor. Saving as plain text would drop them.
                    parametersDisplayRichTextBox.SaveFile(fileSaved.FileName, RichTextBoxStreamType.RichText);
                }
            }
        }
        #endregion
    }
}
