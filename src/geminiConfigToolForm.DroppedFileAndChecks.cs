/*
 * Loads a dragged-in binary configuration record into the form, and holds a few helpers for the
 * Motion/COL and Setup tabs. handleDragedFile reads a header byte that picks a 67, 95 or 98 byte
 * record into fileReadBuffer. It then checks the record's 24-bit CRC and range-checks each
 * parameter group through parameterChecking. It decodes the record with updateParams, resets the
 * controls with resetFormParameters, and hands over to updateFormParametersFromDevice.
 * parameterChecking patches fileReadBuffer itself and raises IsOldParameter or IsOldParameter1, so
 * the Motion check must run before updateParams copies the buffer. loadOrReset stays raised for
 * the whole load. The other helpers shift a minutes-from-midnight value by the local UTC offset,
 * clear the time-interval list, and set navigation buttons and vibration tab pages.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.IO.Ports;
using System.Drawing;
using System.Management;

namespace SMARTONEB
{
    public partial class geminiConfigToolForm : System.Windows.Forms.Form
    {
        //*********************** USER DEFINED FUNCTIONS ASSOCIATED WITH MOTION/COL TAB BEGIN ***********************

        public SMARTONEB.Mode_Of_Operation getModeOfOperation()
        {
            // Returns the form's current mode, the same field handleDragedFile and resetCOLPage
            // branch on.
            return modeOfOperation;
        }

        private void distVincenty(double lat1, double lon1,
                                     double lat2, double lon2,
                                     out double distance)
        {
            distance = 0;
        }

        /// <summary>
        /// Shifts a minutes-from-midnight value by the local UTC offset and writes it back through
        /// the ref parameter. If OldTime is 30 and the offset is minus 60 minutes, the sum of -30
        /// is raised by CONST_Int.MINUTE_DAY. A sum at or above MINUTE_DAY is lowered by it once.
        /// </summary>
        private void GMT_Calc2(ref UInt16 OldTime)
        {
            DateTime TimeCurrent;
            Decimal MinutesInTime, MinutesInZone;
            UInt16 MinutesFromMidnight;

            // The offset is taken for the current moment, so a daylight-saving shift in force now
            // is included in it.
            TimeCurrent = DateTime.Now;
            MinutesInTime = Convert.ToDecimal(OldTime);
            // TimeSpan.Hours and Minutes carry the same sign, so an offset of minus five and a
            // half hours gives -30 + (-5 * 60) = -330 minutes.
            MinutesInZone = Convert.ToDecimal(TimeZone.CurrentTimeZone.GetUtcOffset(TimeCurrent).Minutes +
                                (TimeZone.CurrentTimeZone.GetUtcOffset(TimeCurrent).Hours * 60));

            MinutesInTime = MinutesInTime + MinutesInZone;

            // Only one wrap is applied in either direction, which is enough while the input and
            // the offset each stay within a day.
            if (MinutesInTime >= CONST_Int.MINUTE_DAY)
            {
                MinutesInTime = MinutesInTime - CONST_Int.MINUTE_DAY;
            }
            else if (MinutesInTime < 0)
            {
                MinutesInTime = MinutesInTime + CONST_Int.MINUTE_DAY;
            }

            MinutesFromMidnight = Convert.ToUInt16(MinutesInTime);
            OldTime = MinutesFromMidnight;
        }

        /// <summary>
        /// Empties the time-interval list and lets the user add entries again.
        /// </summary>
        private void GMT_ModeChanged()
        {
            timeIntervalListBox.Items.Clear();
            timeIntervalListBox.Refresh();
            // Count is 0 right after Clear, so the array index used for new entries restarts at
            // the beginning.
            timeIntervalArrayIndex = timeIntervalListBox.Items.Count;

            addButton.Enabled = true;
        }

        //*********************** USER DEFINED FUNCTIONS ASSOCIATED WITH MOTION/COL TAB END ***********************

        //*********************** USER DEFINED FUNCTIONS ASSOCIATED WITH SETUP TAB BEGIN ***********************

        //
        //          ADDED ROUTINE TO HANDLE FILE IF IT'S DRAGED IN TO THE TOOL
        //
        private void handleDragedFile(String fileName)
        {
            Int32 myMessageType;
            // Resized before every group check below; the starting 32 bytes are never used as they
            // are.
            byte[] myArray = new byte[32];
            Boolean tempLoadOrReset;


            // loadOrReset is raised while the file is loaded so that handlers fired by the form
            // updates below can tell a load from a user edit. The caller's value is put back on
            // every exit.
            tempLoadOrReset = loadOrReset;

            loadOrReset = true;
            IsOldParameter = false;
            // Both flags are cleared here so that only patches made during this load are reported
            // at the end.
            IsOldParameter1 = false;

            // Both streams are closed at the end of this block, before any checking, so all later
            // steps work on fileReadBuffer alone.
            using (FileStream myFileStream = File.OpenRead(fileName))
            using (BinaryReader myBinaryReader = new BinaryReader(myFileStream))
            {
                // CHECKING CONDITION FOR READING SUCCESSFUL
                myMessageType = myFileStream.ReadByte();

                // The first byte selects the record length: 67, 95 or 98 bytes in total. That byte
                // is written back at index 0 so the CRC and the later offsets cover the whole
                // record. Any other first byte clears fileReadBuffer, so the type check refuses it.
                if (myMessageType == 170)
                {
                    // Array.Resize keeps the old contents up to the new length, so byte 0 is set
                    // by hand and the read overwrites the rest.
                    Array.Resize(ref fileReadBuffer, 67);
                    fileReadBuffer[0] = 170;
                    // ReadByte has already consumed the header, so the read continues from the
                    // second byte of the file into offset 1.
                    myFileStream.Read(fileReadBuffer, 1, 66);
                }
                else if (myMessageType == 171)
                {
                    Array.Resize(ref fileReadBuffer, 95);
                    fileReadBuffer[0] = 171;
                    myFileStream.Read(fileReadBuffer, 1, 94);
                }
                else if (myMessageType == 172)
                {
                    Array.Resize(ref fileReadBuffer, 98);
                    fileReadBuffer[0] = 172;
                    myFileStream.Read(fileReadBuffer, 1, 97);
                }
                else
                {
                    Array.Clear(fileReadBuffer, 0, fileReadBuffer.Length);
                }
            }

            // Places the wait box centered over the form's current bounds.
            newMessageMessBox.Location = new Point((Location.X + ((this.Width - newMessageMessBox.Width) / 2)),
            (Location.Y + ((this.Height - newMessageMessBox.Height) / 2)));
            newMessageMessBox.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            newMessageMessBox.myMessageBoxLabel.Text = "Unit loading Configuration from file.\n" + "Please wait until operation is complete.";
            newMessageMessBox.Show();
            newMessageMessBox.Activate();
            // Forces the wait box to paint now, before the short pause and the checks that follow
            // run on this same thread.
            newMessageMessBox.Refresh();

            Thread.Sleep(100);

            // The header byte is checked again on the buffer because an unrecognised type left
            // it cleared. The 24-bit CRC is computed over the full buffer length,
            // header included.
            if ((fileReadBuffer[0] != 170 &&
                 fileReadBuffer[0] != 171 &&
                    fileReadBuffer[0] != 172)
                    ||
                (CRCFunctions.Check24CRC(fileReadBuffer, fileReadBuffer.Length) != true))
            {
                displayMessage("Configuration file" + "\n" + "has been incorrectly modified" + "\n" + "and/or damaged or the profile was built for different ESN Range", "Error 101");
                newMessageMessBox.Hide();
                this.Refresh();
                // Each early return hides the wait box and restores loadOrReset, as the normal
                // exit at the end does.
                loadOrReset = tempLoadOrReset;
                return;
            }

            // The operational group is offsets 1 to 36: eight single bytes followed by fourteen
            // big-endian 16-bit values. These are the same bytes updateParams later reads into
            // geminiOperationalConfigParameters.
            Array.Resize(ref myArray, 36);
            Array.ConstrainedCopy(fileReadBuffer, 1, myArray, 0, myArray.Length);
            if (parameterChecking(myArray, "OpConfig") == false)
            {
                displayMessage("Configuration file" + "\n" + "has invalid parameters", "Error");
                newMessageMessBox.Hide();
                this.Refresh();
                loadOrReset = tempLoadOrReset;
                return;
            }

            Array.Resize(ref myArray, 27);
            Array.ConstrainedCopy(fileReadBuffer, 37, myArray, 0, myArray.Length);

            
            Array.Resize(ref myArray, 27);
            // The Motion group checked is the SmartOne B one at file offset 37, whose offsets 50
            // and 52 parameterChecking patches.
            Array.ConstrainedCopy(fileReadBuffer, 37, myArray, 0, myArray.Length);

            // myArray was copied before any patch was made, so this call and the next one see the
            // same bytes and reach the same result. Both calls may write the same patch and flag.
            // A passing Motion group with both SmartOne B and C units selected only shows a
            // notice; the load goes on.
            if (parameterChecking(myArray, "Motion") && _areAnySmartOneB && _areAnySmartOneC)
            {
                displayMessage(mixedProductsWithMotion, mixedProductsWithMotionTitle);
            }

            if (parameterChecking(myArray, "Motion") == false)
            {
                displayMessage("Configuration file" + "\n" + "has invalid parameters", "Error");
                newMessageMessBox.Hide();
                this.Refresh();
                loadOrReset = tempLoadOrReset;
                return;
            }

            // For the 67-byte record the Accum/Count group checked is ten bytes from offset 71.
            // The message-type and vibration-input fields are zeroed rather than read.
            if (fileReadBuffer[0] == 170)
            {

                Array.Resize(ref myArray, 10);
                Array.ConstrainedCopy(fileReadBuffer, 71, myArray, 0, myArray.Length);
                // Only the two bytes at offsets 79 and 80, read together as one 16-bit value, are
                // range-checked in this group.
                if (parameterChecking(myArray, "Accum/Count") == false)
                {
                    displayMessage("Configuration file" + "\n" + "has invalid parameters", "Error");
                    newMessageMessBox.Hide();
                    this.Refresh();
                    loadOrReset = tempLoadOrReset;
                    return;
                }

                geminiAccumCountParameters.MessageTypeToD01 = 0x00;
                geminiAccumCountParameters.MessageTypeToD23 = 0x00;
                geminiAccumCountParameters.MessageTypeToD45 = 0x00;
                geminiAccumCountParameters.MessageTypeToD67 = 0x00;
                geminiAccumCountParameters.MessageTypeToD89 = 0x00;
                geminiAccumCountParameters.MessageTypeToD1011 = 0x00;
                geminiAccumCountParameters.VibInputSetup = 0x00;
            }
            else
            {
                // The 95 and 98 byte records carry seventeen Accum/Count bytes, offsets 71 to 87,
                // which include the seven message-type and vibration-input bytes.
                Array.Resize(ref myArray, 17);
                Array.ConstrainedCopy(fileReadBuffer, 71, myArray, 0, myArray.Length);
                if (parameterChecking(myArray, "Accum/Count") == false)
                {
                    MessageBox.Show("Configuration file" + "\n" + "has invalid parameters",
                                        "Error",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                    newMessageMessBox.Hide();
                    this.Refresh();
                    loadOrReset = tempLoadOrReset;
                    return;
                }
            }

            // The four accelerometer bytes start at offset 88; parameterChecking tests only the
            // first two of them, read as one 16-bit value.
            Array.Resize(ref myArray, 4);
            Array.ConstrainedCopy(fileReadBuffer, 88, myArray, 0, myArray.Length);
            if (parameterChecking(myArray, "Accelerometer") == false)
            {
                MessageBox.Show("Configuration file" + "\n" + "has invalid parameters",
                                    "Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                newMessageMessBox.Hide();
                this.Refresh();
                loadOrReset = tempLoadOrReset;
                return;
            }

            // Only the 98-byte record carries the speed-and-heading byte, at offset 92.
            if (fileReadBuffer[0] == 172)
            {
                Array.Resize(ref myArray, 1);
                Array.Clear(myArray, 0, myArray.Length);
                Array.ConstrainedCopy(fileReadBuffer, 92, myArray, 0, myArray.Length);
                if (parameterChecking(myArray, "SpeedAndHeading") == false)
                {
                    MessageBox.Show("Configuration file" + "\n" + "has invalid parameters",
                                        "Error",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                    newMessageMessBox.Hide();
                    this.Refresh();
                    loadOrReset = tempLoadOrReset;
                    return;
                }

                // Clone hands updateParams a copy that already carries any bytes patched at
                // offsets 50 and 52. The parameter objects are filled first. Then the controls are
                // reset, tracking mode is selected through its click handler, and the first tab is
                // shown before updateFormParametersFromDevice runs.
                updateParams((byte[])fileReadBuffer.Clone());
                resetFormParameters();
                trackingModeRadioButton.Checked = true;
                trackingModeRadioButton_Click(this, EventArgs.Empty);
                MineControl1.SelectedIndex = 0;
                updateFormParametersFromDevice(myESNVariable);
            }
            else
            {
                updateParams((byte[])fileReadBuffer.Clone());
                resetFormParameters();
                trackingModeRadioButton.Checked = true;
                trackingModeRadioButton_Click(this, EventArgs.Empty);
                MineControl1.SelectedIndex = 0;
                updateFormParametersFromDevice(myESNVariable);
            }

            // IsOldParameter is raised when the byte at offset 50 was between 50 and 99 and was
            // raised to 100 in the buffer. The notice is shown only in Reduced or Theft mode.
            if (IsOldParameter)
            {
                if (modeOfOperation == SMARTONEB.Mode_Of_Operation.Reduced ||
                    modeOfOperation == SMARTONEB.Mode_Of_Operation.Theft)
                {
                    MessageBox.Show("Change of Location Range of < 100 meters is no longer valid.\n" +
                                   "Minimum of 100 meters has been loaded into Program only and not saved to Configuration Profile.",
                                    "Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
            }

            // IsOldParameter1 is raised when the 16-bit value at offsets 51 and 52 was between 50
            // and 99 and was raised to 100.
            if (IsOldParameter1)
            {
                MessageBox.Show("Motion Distance of < 100 meters is no longer valid.\n" +
                                "Minimum of 100 meters has been loaded into Program only and not saved to Configuration Profile.",
                                "Error",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }

            newMessageMessBox.Hide();
            this.Refresh();

            // The flags are cleared again so they never carry over into the next load.
            IsOldParameter = false;
            IsOldParameter1 = false;

            loadOrReset = tempLoadOrReset;
        }

        //
        //          THIS ROUTINE UPDATE THE GLOBAL VARIABLES IN THE PROGRAM WITH THE DATA
        //          THAT WAS FOUND IN THE BUFFER
        //
        private void updateParams(byte[] passedArray)
        {
            // A 95-byte record stops after the accelerometer bytes. Only the other branch also
            // reads the speed-and-heading byte at 92 and the solar power byte at 93.
            if (passedArray.Length == 95)
            {
                geminiOperationalConfigParameters.Channel_Interval = passedArray[1];
                geminiOperationalConfigParameters.NumTries = passedArray[2];

                geminiOperationalConfigParameters.MinInterval = passedArray[3];
                geminiOperationalConfigParameters.MaxInterval = passedArray[4];

                geminiOperationalConfigParameters.Dither = passedArray[5];
                geminiOperationalConfigParameters.Hysteresis = passedArray[6];

                geminiOperationalConfigParameters.Input1Setup = passedArray[7];
                geminiOperationalConfigParameters.Input2Setup = passedArray[8];

                // Offsets 9 and 10 hold ContactNotNormalInterval, the one 16-bit operational field
                // that parameterChecking does not range-check.
                geminiOperationalConfigParameters.ContactNotNormalInterval = Convert.ToUInt16((passedArray[9] << 8) + passedArray[10]);

                geminiOperationalConfigParameters.DelayToStart = Convert.ToUInt16((passedArray[11] << 8) + passedArray[12]);

                geminiOperationalConfigParameters.Interval1 = Convert.ToUInt16((passedArray[13] << 8) + passedArray[14]);
                geminiOperationalConfigParameters.Interval2 = Convert.ToUInt16((passedArray[15] << 8) + passedArray[16]);
                geminiOperationalConfigParameters.Interval3 = Convert.ToUInt16((passedArray[17] << 8) + passedArray[18]);
                geminiOperationalConfigParameters.Interval4 = Convert.ToUInt16((passedArray[19] << 8) + passedArray[20]);
                geminiOperationalConfigParameters.Interval5 = Convert.ToUInt16((passedArray[21] << 8) + passedArray[22]);
                geminiOperationalConfigParameters.Interval6 = Convert.ToUInt16((passedArray[23] << 8) + passedArray[24]);
                geminiOperationalConfigParameters.Interval7 = Convert.ToUInt16((passedArray[25] << 8) + passedArray[26]);
                geminiOperationalConfigParameters.Interval8 = Convert.ToUInt16((passedArray[27] << 8) + passedArray[28]);
                geminiOperationalConfigParameters.Interval9 = Convert.ToUInt16((passedArray[29] << 8) + passedArray[30]);
                geminiOperationalConfigParameters.Interval10 = Convert.ToUInt16((passedArray[31] << 8) + passedArray[32]);
                geminiOperationalConfigParameters.Interval11 = Convert.ToUInt16((passedArray[33] << 8) + passedArray[34]);
                geminiOperationalConfigParameters.Interval12 = Convert.ToUInt16((passedArray[35] << 8) + passedArray[36]);

                geminiMotionCOLParameters.InMotionInterval = Convert.ToUInt16((passedArray[37] << 8) + passedArray[38]);
                geminiMotionCOLParameters.StatisticsInterval = Convert.ToUInt16((passedArray[39] << 8) + passedArray[40]);
                geminiMotionCOLParameters.ReplaceBatteryInterval = Convert.ToUInt16((passedArray[41] << 8) + passedArray[42]);
                geminiMotionCOLParameters.InCOLSOLVInterval = Convert.ToUInt16((passedArray[43] << 8) + passedArray[44]);
                geminiMotionCOLParameters.InCOLSOVInterval = Convert.ToUInt16((passedArray[45] << 8) + passedArray[46]);
                geminiMotionCOLParameters.MotionBitFlags = passedArray[47];
                geminiMotionCOLParameters.Attack = passedArray[48];
                geminiMotionCOLParameters.Decay = passedArray[49];
                // Offset 50 and offsets 51 and 52 may already hold the value 100 written by
                // parameterChecking in place of a 50 to 99 original.
                geminiMotionCOLParameters.MotionSquareSize = passedArray[50];
                geminiMotionCOLParameters.COLSquareSize = Convert.ToUInt16((passedArray[51] << 8) + passedArray[52]);
                geminiMotionCOLParameters.TXTimesHighPriority = passedArray[53];

                smartOneCMotionCOLParameters.InMotionInterval = Convert.ToUInt16((passedArray[54] << 8) + passedArray[55]);
                smartOneCMotionCOLParameters.StatisticsInterval = Convert.ToUInt16((passedArray[56] << 8) + passedArray[57]);
                smartOneCMotionCOLParameters.ReplaceBatteryInterval = Convert.ToUInt16((passedArray[58] << 8) + passedArray[59]);
                smartOneCMotionCOLParameters.InCOLSOLVInterval = Convert.ToUInt16((passedArray[60] << 8) + passedArray[61]);
                smartOneCMotionCOLParameters.InCOLSOVInterval = Convert.ToUInt16((passedArray[62] << 8) + passedArray[63]);
                smartOneCMotionCOLParameters.MotionBitFlagsC = passedArray[64];
                smartOneCMotionCOLParameters.Attack = passedArray[65];
                smartOneCMotionCOLParameters.Decay = passedArray[66];
                smartOneCMotionCOLParameters.MotionSquareSize = passedArray[67];
                smartOneCMotionCOLParameters.COLSquareSize = Convert.ToUInt16((passedArray[68] << 8) + passedArray[69]);
                smartOneCMotionCOLParameters.TXTimesHighPriority = passedArray[70];

                geminiAccumCountParameters.Contact1AccumModulo = Convert.ToUInt16((passedArray[71] << 8) + passedArray[72]);
                geminiAccumCountParameters.Contact2AccumModulo = Convert.ToUInt16((passedArray[73] << 8) + passedArray[74]);
                geminiAccumCountParameters.VibrationAccumModulo = Convert.ToUInt16((passedArray[75] << 8) + passedArray[76]);
                geminiAccumCountParameters.Contact1CountModulo = passedArray[77];
                geminiAccumCountParameters.Contact2CountModulo = passedArray[78];
                geminiAccumCountParameters.AccumTXRate = Convert.ToUInt16((passedArray[79] << 8) + passedArray[80]);
                if (passedArray.Length > 80)
                {
                    geminiAccumCountParameters.MessageTypeToD01 = passedArray[81];
                    geminiAccumCountParameters.MessageTypeToD23 = passedArray[82];
                    geminiAccumCountParameters.MessageTypeToD45 = passedArray[83];
                    geminiAccumCountParameters.MessageTypeToD67 = passedArray[84];
                    geminiAccumCountParameters.MessageTypeToD89 = passedArray[85];
                    geminiAccumCountParameters.MessageTypeToD1011 = passedArray[86];
                    geminiAccumCountParameters.VibInputSetup = passedArray[87];
                }
                else
                {
                    geminiAccumCountParameters.MessageTypeToD01 = 0x00;
                    geminiAccumCountParameters.MessageTypeToD23 = 0x00;
                    geminiAccumCountParameters.MessageTypeToD45 = 0x00;
                    geminiAccumCountParameters.MessageTypeToD67 = 0x00;
                    geminiAccumCountParameters.MessageTypeToD89 = 0x00;
                    geminiAccumCountParameters.MessageTypeToD1011 = 0x00;
                    geminiAccumCountParameters.VibInputSetup = 0x00;
                }


                smartOneCAccelerometerParameters.OneAxisInt = passedArray[88];
                smartOneCAccelerometerParameters.OneAxisDec = passedArray[89];
                smartOneCAccelerometerParameters.TwoAxesInt = passedArray[90];
                smartOneCAccelerometerParameters.TwoAxesDec = passedArray[91];
            }
            else
            {
                geminiOperationalConfigParameters.Channel_Interval = passedArray[1];
                geminiOperationalConfigParameters.NumTries = passedArray[2];
                
                geminiOperationalConfigParameters.MinInterval = passedArray[3];
                geminiOperationalConfigParameters.MaxInterval = passedArray[4];
                
                geminiOperationalConfigParameters.Dither = passedArray[5];
                geminiOperationalConfigParameters.Hysteresis = passedArray[6];
                
                geminiOperationalConfigParameters.Input1Setup = passedArray[7];
                geminiOperationalConfigParameters.Input2Setup = passedArray[8];
                
                geminiOperationalConfigParameters.ContactNotNormalInterval = Convert.ToUInt16((passedArray[9] << 8) + passedArray[10]);
                
                geminiOperationalConfigParameters.DelayToStart = Convert.ToUInt16((passedArray[11] << 8) + passedArray[12]);
                
                geminiOperationalConfigParameters.Interval1 = Convert.ToUInt16((passedArray[13] << 8) + passedArray[14]);
                geminiOperationalConfigParameters.Interval2 = Convert.ToUInt16((passedArray[15] << 8) + passedArray[16]);
                geminiOperationalConfigParameters.Interval3 = Convert.ToUInt16((passedArray[17] << 8) + passedArray[18]);
                geminiOperationalConfigParameters.Interval4 = Convert.ToUInt16((passedArray[19] << 8) + passedArray[20]);
                geminiOperationalConfigParameters.Interval5 = Convert.ToUInt16((passedArray[21] << 8) + passedArray[22]);
                geminiOperationalConfigParameters.Interval6 = Convert.ToUInt16((passedArray[23] << 8) + passedArray[24]);
                geminiOperationalConfigParameters.Interval7 = Convert.ToUInt16((passedArray[25] << 8) + passedArray[26]);
                geminiOperationalConfigParameters.Interval8 = Convert.ToUInt16((passedArray[27] << 8) + passedArray[28]);
                geminiOperationalConfigParameters.Interval9 = Convert.ToUInt16((passedArray[29] << 8) + passedArray[30]);
                geminiOperationalConfigParameters.Interval10 = Convert.ToUInt16((passedArray[31] << 8) + passedArray[32]);
                geminiOperationalConfigParameters.Interval11 = Convert.ToUInt16((passedArray[33] << 8) + passedArray[34]);
                geminiOperationalConfigParameters.Interval12 = Convert.ToUInt16((passedArray[35] << 8) + passedArray[36]);
                
                geminiMotionCOLParameters.InMotionInterval = Convert.ToUInt16((passedArray[37] << 8) + passedArray[38]);
                geminiMotionCOLParameters.StatisticsInterval = Convert.ToUInt16((passedArray[39] << 8) + passedArray[40]);
                geminiMotionCOLParameters.ReplaceBatteryInterval = Convert.ToUInt16((passedArray[41] << 8) + passedArray[42]);
                geminiMotionCOLParameters.InCOLSOLVInterval = Convert.ToUInt16((passedArray[43] << 8) + passedArray[44]);
                geminiMotionCOLParameters.InCOLSOVInterval = Convert.ToUInt16((passedArray[45] << 8) + passedArray[46]);
                geminiMotionCOLParameters.MotionBitFlags = passedArray[47];
                geminiMotionCOLParameters.Attack = passedArray[48];
                geminiMotionCOLParameters.Decay = passedArray[49];
                geminiMotionCOLParameters.MotionSquareSize = passedArray[50];
                geminiMotionCOLParameters.COLSquareSize = Convert.ToUInt16((passedArray[51] << 8) + passedArray[52]);
                geminiMotionCOLParameters.TXTimesHighPriority = passedArray[53];
                
                smartOneCMotionCOLParameters.InMotionInterval = Convert.ToUInt16((passedArray[54] << 8) + passedArray[55]);
                smartOneCMotionCOLParameters.StatisticsInterval = Convert.ToUInt16((passedArray[56] << 8) + passedArray[57]);
                smartOneCMotionCOLParameters.ReplaceBatteryInterval = Convert.ToUInt16((passedArray[58] << 8) + passedArray[59]);
                smartOneCMotionCOLParameters.InCOLSOLVInterval = Convert.ToUInt16((passedArray[60] << 8) + passedArray[61]);
                smartOneCMotionCOLParameters.InCOLSOVInterval = Convert.ToUInt16((passedArray[62] << 8) + passedArray[63]);
                smartOneCMotionCOLParameters.MotionBitFlagsC = passedArray[64];
                smartOneCMotionCOLParameters.Attack = passedArray[65];
                smartOneCMotionCOLParameters.Decay = passedArray[66];
                smartOneCMotionCOLParameters.MotionSquareSize = passedArray[67];
                smartOneCMotionCOLParameters.COLSquareSize = Convert.ToUInt16((passedArray[68] << 8) + passedArray[69]);
                smartOneCMotionCOLParameters.TXTimesHighPriority = passedArray[70];
                
                geminiAccumCountParameters.Contact1AccumModulo = Convert.ToUInt16((passedArray[71] << 8) + passedArray[72]);
                geminiAccumCountParameters.Contact2AccumModulo = Convert.ToUInt16((passedArray[73] << 8) + passedArray[74]);
                geminiAccumCountParameters.VibrationAccumModulo = Convert.ToUInt16((passedArray[75] << 8) + passedArray[76]);
                geminiAccumCountParameters.Contact1CountModulo = passedArray[77];
                geminiAccumCountParameters.Contact2CountModulo = passedArray[78];
                geminiAccumCountParameters.AccumTXRate = Convert.ToUInt16((passedArray[79] << 8) + passedArray[80]);
                if (passedArray.Length > 80)
                {
                    geminiAccumCountParameters.MessageTypeToD01 = passedArray[81];
                    geminiAccumCountParameters.MessageTypeToD23 = passedArray[82];
                    geminiAccumCountParameters.MessageTypeToD45 = passedArray[83];
                    geminiAccumCountParameters.MessageTypeToD67 = passedArray[84];
                    geminiAccumCountParameters.MessageTypeToD89 = passedArray[85];
                    geminiAccumCountParameters.MessageTypeToD1011 = passedArray[86];
                    geminiAccumCountParameters.VibInputSetup = passedArray[87];
                }
                else
                {
                    geminiAccumCountParameters.MessageTypeToD01 = 0x00;
                    geminiAccumCountParameters.MessageTypeToD23 = 0x00;
                    geminiAccumCountParameters.MessageTypeToD45 = 0x00;
                    geminiAccumCountParameters.MessageTypeToD67 = 0x00;
                    geminiAccumCountParameters.MessageTypeToD89 = 0x00;
                    geminiAccumCountParameters.MessageTypeToD1011 = 0x00;
                    geminiAccumCountParameters.VibInputSetup = 0x00;
                }

                smartOneCAccelerometerParameters.OneAxisInt = passedArray[88];
                smartOneCAccelerometerParameters.OneAxisDec = passedArray[89];
                smartOneCAccelerometerParameters.TwoAxesInt = passedArray[90];
                smartOneCAccelerometerParameters.TwoAxesDec = passedArray[91];
                // These two bytes exist only in the 98-byte record, which is the record that
                // reaches this branch after passing the SpeedAndHeading check.
                smartOneSolarSpeedAndHeadingParameter.Enabled = passedArray[92];
                smartOneSolarPowerOnOffParameter.Enabled = passedArray[93];
            }
        }

        //  DETERMINE WHETHER TIME INTERVAL/TIME IN ZONE/TIME OUT ZONE/INCOL DETERMINATION OR
        //  OUTSIDE COL AT REST WILL BE VISIBLE BASED ON SELECTION IN TAB CONTROL
        //
        private void mineControlIndexProcessing()
        {
            Int32 myMineControlIndex;

            myMineControlIndex = MineControl1.SelectedIndex;

            // A SelectedIndex of -1, meaning no tab is selected, is treated like the first tab.
            // With a single tab, index 0 lands here and leaves next enabled.
            if (myMineControlIndex <= 0)
            {
                backButton.Enabled = false;
                nextButton.Enabled = true;
            }
            else if (myMineControlIndex > 0 &&
                myMineControlIndex < (MineControl1.TabCount - 1))
            {
                backButton.Enabled = true;
                nextButton.Enabled = true;
            }
            else if (myMineControlIndex == (MineControl1.TabCount - 1))
            {
                backButton.Enabled = true;
                nextButton.Enabled = false;
            }

            if (MineControl1.TabPages.Contains(motionSettingsTabPage) ||
                MineControl1.TabPages.Contains(insideSquareTabPage))
            {
                // Only the accumulate/count control is tested, since the three vibration pages are
                // always inserted together at position 2. This keeps repeated calls from adding
                // the pages twice.
                if (!accumulateCountMessageTabControl.TabPages.Contains(accumulateCountMessageVibTabPage))
                {
                    inputStateMessageTabControl.TabPages.Insert(2, inputStateMessageVibTabPage);
                    inputMessageIntervalTabControl.TabPages.Insert(2, inputMessageIntervalVibTabPage);
                    accumulateCountMessageTabControl.TabPages.Insert(2, accumulateCountMessageVibTabPage);
                }
            }
        }

        //
        //          THIS ROUTINE TAKE THE PARAMTERES THAT HAVE BEEN PASSED TO IT AND PERFORM A RANGE CHECKS ON
        //          THE PASSED PARAMETERS.
        //
        private bool parameterChecking(byte[] myArray1, string passedString)
        {
            byte[] myArray = new byte[myArray1.Length + 3];
            Array.ConstrainedCopy(myArray1, 0, myArray, 3, myArray1.Length);
            if (passedString == "OpConfig")
            {
                // For OpConfig, checker index i is file offset i - 2. The byte at offset 1 needs a
                // nonzero low nibble, NumTries must be 1 to 15, and MinInterval 24 to 120.
                // MaxInterval must be 60 to 240 and strictly greater than MinInterval.
                if ((myArray[3] & 0x0F) == 0)
                {
                    return false;
                }
                if (myArray[4] == 0 || myArray[4] >= 16)
                {
                    return false;
                }
                if (myArray[5] <= 23 || myArray[5] >= 121)
                {
                    return false;
                }
                if (myArray[6] <= 59 || myArray[6] >= 241)
                {
                    return false;
                }

                if (myArray[6] <= myArray[5])
                {
                    return false;
                }

                // Offset 5 must be 5 or more, and offsets 7 and 8 may not have bit 0x40 set
                // together with either of the two low bits.
                if (myArray[7] <= 4)
                {
                    return false;
                }

                if (((myArray[8] & 0xFC) >> 2) >= 64)
                {
                    return false;
                }

                if ((myArray[9] & 0x40) > 0 &&
                    (myArray[9] & 0x03) > 0)
                {
                    return false;
                }
                if ((myArray[10] & 0x40) > 0 &&
                    (myArray[10] & 0x03) > 0)
                {
                    return false;
                }
                // When bit 0x80 of offset 1 is set, the twelve 16-bit values at offsets 13 to 36
                // must each be below 1441. A zero may only be followed by zeros, so 60, 0, 120
                // fails at the second pair.
                if ((myArray[3] & 0x80) != 0)
                {
                    if ((myArray[3] & 0x80) == 128 && (Convert.ToUInt16((myArray[15] << 8) + myArray[16]) >= 1441))
                    {
                        return false;
                    }
                    if ((Convert.ToUInt16((myArray[15] << 8) + myArray[16]) == 0 && Convert.ToUInt16((myArray[17] << 8) + myArray[18]) >= 1) ||
                        (Convert.ToUInt16((myArray[17] << 8) + myArray[18]) >= 1441))
                    {
                        return false;
                    }
                    if ((Convert.ToUInt16((myArray[17] << 8) + myArray[18]) == 0 && Convert.ToUInt16((myArray[19] << 8) + myArray[20]) >= 1) ||
                        (Convert.ToUInt16((myArray[19] << 8) + myArray[20]) >= 1441))
                    {
                        return false;
                    }
                    if ((Convert.ToUInt16((myArray[19] << 8) + myArray[20]) == 0 && Convert.ToUInt16((myArray[21] << 8) + myArray[22]) >= 1) ||
                        (Convert.ToUInt16((myArray[21] << 8) + myArray[22]) >= 1441))
                    {
                        return false;
                    }
                    if ((Convert.ToUInt16((myArray[21] << 8) + myArray[22]) == 0 && Convert.ToUInt16((myArray[23] << 8) + myArray[24]) >= 1) ||
                        (Convert.ToUInt16((myArray[23] << 8) + myArray[24]) >= 1441))
                    {
                        return false;
                    }
                    if ((Convert.ToUInt16((myArray[23] << 8) + myArray[24]) == 0 && Convert.ToUInt16((myArray[25] << 8) + myArray[26]) >= 1) ||
                        (Convert.ToUInt16((myArray[25] << 8) + myArray[26]) >= 1441))
                    {
                        return false;
                    }
                    if ((Convert.ToUInt16((myArray[25] << 8) + myArray[26]) == 0 && Convert.ToUInt16((myArray[27] << 8) + myArray[28]) >= 1) ||
                        (Convert.ToUInt16((myArray[27] << 8) + myArray[28]) >= 1441))
                    {
                        return false;
                    }
                    if ((Convert.ToUInt16((myArray[27] << 8) + myArray[28]) == 0 && Convert.ToUInt16((myArray[29] << 8) + myArray[30]) >= 1) ||
                        (Convert.ToUInt16((myArray[29] << 8) + myArray[30]) >= 1441))
                    {
                        return false;
                    }
                    if ((Convert.ToUInt16((myArray[29] << 8) + myArray[30]) == 0 && Convert.ToUInt16((myArray[31] << 8) + myArray[32]) >= 1) ||
                        (Convert.ToUInt16((myArray[31] << 8) + myArray[32]) >= 1441))
                    {
                        return false;
                    }
                    if ((Convert.ToUInt16((myArray[31] << 8) + myArray[32]) == 0 && Convert.ToUInt16((myArray[33] << 8) + myArray[34]) >= 1) ||
                        (Convert.ToUInt16((myArray[33] << 8) + myArray[34]) >= 1441))
                    {
                        return false;
                    }
                    if ((Convert.ToUInt16((myArray[33] << 8) + myArray[34]) == 0 && Convert.ToUInt16((myArray[35] << 8) + myArray[36]) >= 1) ||
                        (Convert.ToUInt16((myArray[35] << 8) + myArray[36]) >= 1441))
                    {
                        return false;
                    }
                    if ((Convert.ToUInt16((myArray[35] << 8) + myArray[36]) == 0 && Convert.ToUInt16((myArray[37] << 8) + myArray[38]) >= 1) ||
                        (Convert.ToUInt16((myArray[37] << 8) + myArray[38]) >= 1441))
                    {
                        return false;
                    }
                }
                else
                {
                    // With bit 0x80 clear only the first of the twelve values is checked: 0
                    // passes, 1 to 29 fail, and 30 or more pass.
                    if (Convert.ToUInt16((myArray[15] << 8) + myArray[16]) >= 1 &&
                        Convert.ToUInt16((myArray[15] << 8) + myArray[16]) <= 29)
                    {
                        return false;
                    }
                }
            }

            else if (passedString == "Motion")
            {
                // For Motion, checker index i is file offset i + 34. Offsets 37-38 and 45-46 must
                // be 0 or at least 5. Offsets 39-40, 41-42 and 43-44 must be 0 or at least 30.
                if (Convert.ToUInt16((myArray[3] << 8) + myArray[4]) >= 1 &&
                    Convert.ToUInt16((myArray[3] << 8) + myArray[4]) <= 4)
                {
                    return false;
                }
                if (Convert.ToUInt16((myArray[5] << 8) + myArray[6]) >= 1 &&
                    Convert.ToUInt16((myArray[5] << 8) + myArray[6]) <= 29)
                {
                    return false;
                }
                if (Convert.ToUInt16((myArray[7] << 8) + myArray[8]) >= 1 &&
                    Convert.ToUInt16((myArray[7] << 8) + myArray[8]) <= 29)
                {
                    return false;
                }
                if (Convert.ToUInt16((myArray[9] << 8) + myArray[10]) >= 1 &&
                    Convert.ToUInt16((myArray[9] << 8) + myArray[10]) <= 29)
                {
                    return false;
                }
                if (Convert.ToUInt16((myArray[11] << 8) + myArray[12]) >= 1 &&
                    Convert.ToUInt16((myArray[11] << 8) + myArray[12]) <= 4)
                {
                    return false;
                }
                // Bits 2 to 6 of offset 47, taken as a number, must not be zero. 0x04 gives 1 and
                // passes, while 0x83 gives 0 and fails.
                if ((myArray[13] & 0x7C) >> 2 == 0 ||
                    (myArray[13] & 0x7C) >> 2 >= 32)
                {
                    return false;
                }
                // Offsets 48 and 49 must both be nonzero.
                if (myArray[14] == 0)
                {
                    return false;
                }
                if (myArray[15] == 0)
                {
                    return false;
                }
                // Offset 50 below 50 fails. Offsets 50 to 99 are raised to 100 in fileReadBuffer
                // itself rather than in the input, and then pass. This ties the patch to a Motion
                // group copied from offset 37 of that buffer.
                if (myArray[16] <= 99)
                {
                    if (myArray[16] >= 50)
                    {
                        fileReadBuffer[50] = 100;
                        IsOldParameter = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                // The same rule for the 16-bit value at offsets 51 and 52. A value of 99 or less
                // has a zero high byte, so writing 100 into offset 52 alone makes the pair read
                // back as 100.
                if (Convert.ToUInt16((myArray[17] << 8) + myArray[18]) <= 99)
                {
                    if (Convert.ToUInt16((myArray[17] << 8) + myArray[18]) >= 50)
                    {
                        fileReadBuffer[52] = 100;
                        IsOldParameter1 = true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            else if (passedString == "Accum/Count")
            {
                // For Accum/Count, checker indices 11 and 12 are file offsets 79 and 80. That
                // value must be 0 or at least 10.
                if (Convert.ToUInt16((myArray[11] << 8) + myArray[12]) >= 1 &&
                    Convert.ToUInt16((myArray[11] << 8) + myArray[12]) <= 9)
                {
                    return false;
                }
            }

            else if (passedString == "Accelerometer")
            {
                // The first two accelerometer bytes are read as one 16-bit value. Bytes 2 and 8
                // give 520 and pass, bytes 0 and 5 give 5 and fail, and 0 passes.
                if (Convert.ToUInt16((myArray[3] << 8) + myArray[4]) >= 1 &&
                    Convert.ToUInt16((myArray[3] << 8) + myArray[4]) <= 9)
                {
                    return false;
                }
            }

            else if (passedString == "SpeedAndHeading")
            {
                // The speed-and-heading byte must be 0 or 1; a byte is never below zero, so only
                // values above 1 fail.
                if (myArray[3] < 0 || myArray[3] > 1)
                {
                    return false;
                }
            }
            return true;
        }

        //
        //          RESET PARAMETERS ON FORM
        //
        private void resetFormParameters()
        {
            MineControl1.SelectedIndex = 0;

            resetInputPage();

            resetOptionsPage();

            resetCOLPage();

            //          ALLOWS THE DETERMINATION FROM THE MOTION PARAMETERS
            //          TO THE TIME INTERVALS FOR INSIDE AND OUTSIDE COL WHEN
            //          A RESET OF THE FORM OCCURS.
            if (trackingModeRadioButton.Checked)
            {
                intervalMessageRadioButton.Checked = true;
                // Setting Checked to a value it already has raises no CheckedChanged, so the
                // handlers are called by hand to make sure they run.
                intervalMessageRadioButton_CheckedChanged(this, EventArgs.Empty);

                woMotionReportingRadioButton.Checked = true;
                woMotionReportingRadioButton_Click(this, EventArgs.Empty);
            }

            inMotionMessageCheckBox.Checked = false;
            // Unchecking and then checking forces a CheckedChanged in both directions, so the
            // checked state's handling runs even when the box was already checked.
            inMotionMessageCheckBox.Checked = true;

            speedAndHeadingCheckbox.Checked = false;

            myGemFormVibSensorMotion = "12";
            myGemFormS1CMotion = "4";
            myGemFormLackingVibMotion = 5;
            myGemFormVibMotion = 5;
            // The one-axis default of 2.8 is also stored split into its whole part 2 and tenths 8.
            // The two-axes default of 2 splits into 2 and 0.
            myGemFormOneAxis = Convert.ToDecimal(2.8);
            myGemFormOneAxisInt = 2;
            myGemFormOneAxisDec = 8;
            myGemFormTwoAxes = 2;
            myGemFormTwoAxesInt = 2;
            myGemFormTwoAxesDec = 0;
        }

        //
        //          RESET PARAERTERS ON COL PAGE
        //
        private void resetCOLPage()
        {
            relocationAtRestMessageCheckBox.Checked = false;
            relocationAtRestMessageCheckBox.Checked = true;
            insideCOLIntervalEnabledCheckBox.Checked = false;
            insideCOLIntervalEnabledCheckBox.Checked = true;
            outsideCOLAtRestIntervalCheckBox.Checked = false;
            outsideCOLAtRestIntervalCheckBox.Checked = true;

            if (modeOfOperation == SMARTONEB.Mode_Of_Operation.Reduced)
            {
                // INSTEAD OF UPDATING WITH CHANGE OF PARAMETERS IN MOTION TAB,
                //  RESET THE INTERVALS TO A DEFAULT.  CR 19-10010-001  01/10/2010
                intervalOutsideCOLInMotionDaysNUD.Value = 0;
                intervalOutsideCOLInMotionHoursNUD.Value = 1;
                intervalOutsideCOLInMotionMinsNUD.Value = 0;
            }

            if (modeOfOperation == SMARTONEB.Mode_Of_Operation.Theft)
            {
                // INSTEAD OF UPDATING WITH CHANGE OF PARAMETERS IN MOTION TAB,
                //  RESET THE INTERVALS TO A DEFAULT.  CR 19-10010-001  01/10/2010
                intervalOutsideCOLInMotionDaysNUD.Value = 0;
                // Hours are set to 1 before minutes and then back to 0, so Theft mode ends at 0
                // days, 0 hours and 30 minutes.
                intervalOutsideCOLInMotionHoursNUD.Value = 1;
                intervalOutsideCOLInMotionMinsNUD.Value = 30;
                intervalOutsideCOLInMotionHoursNUD.Value = 0;
            }

            // The inside-square distance goes back to the first unit choice with a value of 200.
            // The COL determination interval goes back to 0 days, 1 hour and 0 minutes.
            insideSquareDistanceComboBox.SelectedIndex = 0;
            insideSquareDistanceNUD.Value = 200;
            
            COLDeterminationIntervalDaysNUD.Value = 0;
            COLDeterminationIntervalHoursNUD.Value = 1;
            COLDeterminationIntervalMinsNUD.Value = 0;
        }

        //*********************** USER DEFINED FUNCTIONS ASSOCIATED WITH SETUP TAB END ***********************
    }
}
