/*
 * Turns configuration replies from SMARTONE devices into the form's parameter structures, and
 * handles many of the configuration form's events: refreshing the ESN list over serial or
 * Bluetooth, switching to relocation mode, editing the time-of-day list, limiting interval
 * spinners, saving a configuration file, opening test forms and running timers. The three reply
 * parsers share one layout. Each takes the payload starting at RXBuffer[3], validates it with
 * parameterChecking, and only then copies single bytes or big-endian byte pairs into the parameter
 * fields. Saving follows a fixed order: it reads the controls into the parameter structures,
 * pushes those into the config objects, builds fileWriteBuffer and writes it. Handlers share
 * loadOrReset, UpdateFromDevice and the 65535-marked time arrays, which control when prompts
 * appear and which list slots count as empty.
 */
#pragma warning disable 1591

namespace SMARTONEB
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.IO.Ports;
    using System.Management;
    using System.Reflection;
    using System.Threading;
    using System.Timers;
    using System.Windows.Forms;
    using System.Diagnostics;

    public partial class geminiConfigToolForm : Form
    {
        /// <summary>
        /// Fills geminiAccumCountParameters from an accumulate/count reply and touches no controls.
        /// The 17 payload bytes at RXBuffer[3..19] are validated as "Accum/Count" before any field
        /// is set, so a rejected reply leaves the previous values in place. RXBuffer needs at least
        /// 20 bytes.
        /// </summary>
        private void setAccCntParameterUi(byte[] RXBuffer)
        {
            // The first copy reads 36 bytes from fileReadBuffer[1], so fileReadBuffer must hold at
            // least 37 bytes or ConstrainedCopy throws before the reply is parsed.
            byte[] geminiaccumulateCountParamsByteArray = new byte[36];
            Array.ConstrainedCopy(fileReadBuffer, 1, geminiaccumulateCountParamsByteArray, 0,
                                  geminiaccumulateCountParamsByteArray.Length);

            // Shrinking to 17 bytes and clearing the array leaves exactly the accumulate/count
            // payload length, which is filled from the reply next.
            Array.Resize(ref geminiaccumulateCountParamsByteArray, 17);
            Array.Clear(geminiaccumulateCountParamsByteArray, 0, geminiaccumulateCountParamsByteArray.Length);

            // The payload starts at RXBuffer[3]. The three bytes before it are not part of the
            // parameters checked here.
            Array.ConstrainedCopy(RXBuffer, 3, geminiaccumulateCountParamsByteArray, 0,
                                  geminiaccumulateCountParamsByteArray.Length);

            // On failure the progress box is hidden before the error is shown, and the method
            // returns without assigning anything.
            if (parameterChecking(geminiaccumulateCountParamsByteArray, "Accum/Count") == false)
            {
                hideMessageBox(msgBox);
                MessageBox.Show("Configuration file\nhas invalid parameters", "Error", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                newMessageMessBox.Hide();
                Refresh();
                return;
            }

            // Two-byte fields are big-endian: the earlier byte is shifted up by
            // Globals.shiftAnEightBitValueBy and the next byte is added. Single-byte fields such
            // as the count moduli and message types are copied as they are.
            geminiAccumCountParameters.Contact1AccumModulo = Convert.ToUInt16((RXBuffer[3] << Globals.shiftAnEightBitValueBy) + RXBuffer[4]);
            geminiAccumCountParameters.Contact2AccumModulo = Convert.ToUInt16((RXBuffer[5] << Globals.shiftAnEightBitValueBy) + RXBuffer[6]);
            geminiAccumCountParameters.VibrationAccumModulo = Convert.ToUInt16((RXBuffer[7] << Globals.shiftAnEightBitValueBy) + RXBuffer[8]);
            geminiAccumCountParameters.Contact1CountModulo = RXBuffer[9];
            geminiAccumCountParameters.Contact2CountModulo = RXBuffer[10];
            geminiAccumCountParameters.AccumTXRate = Convert.ToUInt16((RXBuffer[11] << Globals.shiftAnEightBitValueBy) + RXBuffer[12]);
            geminiAccumCountParameters.MessageTypeToD01 = RXBuffer[13];
            geminiAccumCountParameters.MessageTypeToD23 = RXBuffer[14];
            geminiAccumCountParameters.MessageTypeToD45 = RXBuffer[15];
            geminiAccumCountParameters.MessageTypeToD67 = RXBuffer[16];
            geminiAccumCountParameters.MessageTypeToD89 = RXBuffer[17];
            geminiAccumCountParameters.MessageTypeToD1011 = RXBuffer[18];
            geminiAccumCountParameters.VibInputSetup = RXBuffer[19];
        }

        /// <summary>
        /// Fills both geminiMotionCOLParameters and smartOneCMotionCOLParameters from one
        /// motion/COL reply. A reply that fails the "Motion" check is ignored without a message.
        /// When both B and C devices are present and the reply's motion flag is set, a
        /// mixed-products warning is shown first.
        /// </summary>
        private void setMotionConfigUi(byte[] RXBuffer)
        {
            // Copies 36 bytes from fileReadBuffer[1] and then 36 bytes from RXBuffer[3]. Both
            // buffers must therefore reach index 38, and the second copy fully overwrites the
            // first.
            byte[] geminiMotionCOLParamsByteArray = new byte[36];
            Array.ConstrainedCopy(fileReadBuffer, 1, geminiMotionCOLParamsByteArray, 0,
                                  geminiMotionCOLParamsByteArray.Length);
            Array.ConstrainedCopy(RXBuffer, 3, geminiMotionCOLParamsByteArray, 0, geminiMotionCOLParamsByteArray.Length);
            // Every field assignment below sits inside this check, so an invalid reply changes
            // neither structure.
            if (parameterChecking(geminiMotionCOLParamsByteArray, "Motion"))
            {
                // The warning only matters when the connected set mixes SmartOne B and SmartOne C
                // devices.
                if (_areAnySmartOneB && _areAnySmartOneC)
                {
                    // Tests bit 7 of the motion flags byte. For example, 0x85 & 0x80 gives 0x80,
                    // and shifting right by 7 gives 1, so the warning is shown.
                    if (((RXBuffer[13] & 0x80) >> 7) == 1)
                    {
                        // The device identified by myESNVariable is named as the chosen device and
                        // the other type as the alternate, by replacing placeholders in the
                        // template text.
                        if (isSmartOneC(myESNVariable))
                        {
                            mixedProductsWithMotion =
                                mixedProductsWithMotion.Replace("chosen device", "SmartOne C");
                            mixedProductsWithMotion = mixedProductsWithMotion.Replace("alternate device", "SmartOne B");
                        }
                        else
                        {
                            mixedProductsWithMotion =
                                mixedProductsWithMotion.Replace("chosen device", "SmartOne B");
                            mixedProductsWithMotion = mixedProductsWithMotion.Replace("alternate device", "SmartOne C");
                        }

                        displayMessage(mixedProductsWithMotion, mixedProductsWithMotionTitle);
                        // Replace rewrote the template in place. Resetting it restores the
                        // placeholders so the next warning can substitute them again.
                        resetMixedProductsWithMotionText();
                        readingConfigFromDevice = true;
                    }


                    if (parameterChecking(geminiMotionCOLParamsByteArray, "Motion") == false)
                    {
                        hideMessageBox(msgBox);
                        MessageBox.Show("Configuration file\nhas invalid parameters", "Error", MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                        newMessageMessBox.Hide();
                        Refresh();
                        return;
                    }
                }
                // The same reply bytes go into the B structure here and into the C structure
                // below. The only difference is that the flags byte lands in MotionBitFlags for B
                // and in MotionBitFlagsC for C.
                geminiMotionCOLParameters.InMotionInterval = Convert.ToUInt16((RXBuffer[3] << Globals.shiftAnEightBitValueBy) + RXBuffer[4]);
                geminiMotionCOLParameters.StatisticsInterval = Convert.ToUInt16((RXBuffer[5] << Globals.shiftAnEightBitValueBy) + RXBuffer[6]);
                geminiMotionCOLParameters.ReplaceBatteryInterval = Convert.ToUInt16((RXBuffer[7] << Globals.shiftAnEightBitValueBy) + RXBuffer[8]);
                geminiMotionCOLParameters.InCOLSOLVInterval = Convert.ToUInt16((RXBuffer[9] << Globals.shiftAnEightBitValueBy) + RXBuffer[10]);
                geminiMotionCOLParameters.InCOLSOVInterval = Convert.ToUInt16((RXBuffer[11] << Globals.shiftAnEightBitValueBy) + RXBuffer[12]);
                geminiMotionCOLParameters.MotionBitFlags = RXBuffer[13];
                geminiMotionCOLParameters.Attack = RXBuffer[14];
                geminiMotionCOLParameters.Decay = RXBuffer[15];
                geminiMotionCOLParameters.MotionSquareSize = RXBuffer[16];

                smartOneCMotionCOLParameters.InMotionInterval = Convert.ToUInt16((RXBuffer[3] << Globals.shiftAnEightBitValueBy) + RXBuffer[4]);
                smartOneCMotionCOLParameters.StatisticsInterval = Convert.ToUInt16((RXBuffer[5] << Globals.shiftAnEightBitValueBy) + RXBuffer[6]);
                smartOneCMotionCOLParameters.ReplaceBatteryInterval =
                    Convert.ToUInt16((RXBuffer[7] << Globals.shiftAnEightBitValueBy) + RXBuffer[8]);
                smartOneCMotionCOLParameters.InCOLSOLVInterval = Convert.ToUInt16((RXBuffer[9] << Globals.shiftAnEightBitValueBy) + RXBuffer[10]);
                smartOneCMotionCOLParameters.InCOLSOVInterval = Convert.ToUInt16((RXBuffer[11] << Globals.shiftAnEightBitValueBy) + RXBuffer[12]);
                smartOneCMotionCOLParameters.MotionBitFlagsC = RXBuffer[13];
                smartOneCMotionCOLParameters.Attack = RXBuffer[14];
                smartOneCMotionCOLParameters.Decay = RXBuffer[15];
                smartOneCMotionCOLParameters.MotionSquareSize = RXBuffer[16];
                // The COL square size is a big-endian pair at RXBuffer[17..18]. It is stored in
                // both structures only after the minimum is applied.
                tmpColSize = Convert.ToUInt16((RXBuffer[17] << Globals.shiftAnEightBitValueBy) + RXBuffer[18]);
                // Sizes below 200 are raised to 200 and the user is told. For example, a reply
                // carrying 150 is stored as 200.
                if (tmpColSize < 200)
                {
                    tmpColSize = 200;
                    MessageBox.Show("New Minimum COL square size is 200 meters\nCOL size has been reset to 200 meters",
                                    "Notice", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    newMessageMessBox.Hide();
                    Refresh();
                }

                geminiMotionCOLParameters.COLSquareSize = tmpColSize;
                geminiMotionCOLParameters.TXTimesHighPriority = RXBuffer[19];
                smartOneCMotionCOLParameters.COLSquareSize = tmpColSize;
                smartOneCMotionCOLParameters.TXTimesHighPriority = RXBuffer[19];
            }
        }

        /// <summary>
        /// Fills geminiOperationalConfigParameters from an operational-config reply. The whole
        /// 36-byte payload, RXBuffer[3..38], is validated as "OpConfig" first, so RXBuffer needs at
        /// least 39 bytes.
        /// </summary>
        private void setOperationalConfigUi(byte[] RXBuffer)
        {
            // The fileReadBuffer copy is cleared straight away, so only the reply bytes copied
            // next reach parameterChecking.
            byte[] geminiOperationalConfigParamsByteArray = new byte[36];
            Array.ConstrainedCopy(fileReadBuffer, 1, geminiOperationalConfigParamsByteArray, 0,
                                  geminiOperationalConfigParamsByteArray.Length);
            Array.Clear(geminiOperationalConfigParamsByteArray, 0, geminiOperationalConfigParamsByteArray.Length);

            Array.ConstrainedCopy(RXBuffer, 3, geminiOperationalConfigParamsByteArray, 0,
                                  geminiOperationalConfigParamsByteArray.Length);

            // A failed check hides the progress box, shows an error and returns, leaving the
            // previous operational values untouched.
            if (parameterChecking(geminiOperationalConfigParamsByteArray, "OpConfig") == false)
            {
                hideMessageBox(msgBox);
                MessageBox.Show("Configuration file\nhas invalid parameters", "Error", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                newMessageMessBox.Hide();
                Refresh();
                return;
            }

            // Bytes 3 to 10 are single-byte settings. Bytes 11 to 14 are two big-endian pairs, and
            // bytes 15 to 38 hold twelve big-endian intervals, one pair each.
            geminiOperationalConfigParameters.Channel_Interval = RXBuffer[3];
            geminiOperationalConfigParameters.NumTries = RXBuffer[4];
            geminiOperationalConfigParameters.MinInterval = RXBuffer[5];
            geminiOperationalConfigParameters.MaxInterval = RXBuffer[6];
            geminiOperationalConfigParameters.Dither = RXBuffer[7];
            geminiOperationalConfigParameters.Hysteresis = RXBuffer[8];
            geminiOperationalConfigParameters.Input1Setup = RXBuffer[9];
            geminiOperationalConfigParameters.Input2Setup = RXBuffer[10];
            geminiOperationalConfigParameters.ContactNotNormalInterval =
                Convert.ToUInt16((RXBuffer[11] << Globals.shiftAnEightBitValueBy) + RXBuffer[12]);
            geminiOperationalConfigParameters.DelayToStart = Convert.ToUInt16((RXBuffer[13] << Globals.shiftAnEightBitValueBy) + RXBuffer[14]);
            // Combining the high and low bytes with | here gives the same result as the + used on
            // the neighbouring lines, because the shifted high byte adds nothing to the low byte's
            // bits.
            geminiOperationalConfigParameters.Interval1 = Convert.ToUInt16((RXBuffer[15] << Globals.shiftAnEightBitValueBy) | RXBuffer[16]);
            geminiOperationalConfigParameters.Interval2 = Convert.ToUInt16((RXBuffer[17] << Globals.shiftAnEightBitValueBy) + RXBuffer[18]);
            geminiOperationalConfigParameters.Interval3 = Convert.ToUInt16((RXBuffer[19] << Globals.shiftAnEightBitValueBy) + RXBuffer[20]);
            geminiOperationalConfigParameters.Interval4 = Convert.ToUInt16((RXBuffer[21] << Globals.shiftAnEightBitValueBy) + RXBuffer[22]);
            geminiOperationalConfigParameters.Interval5 = Convert.ToUInt16((RXBuffer[23] << Globals.shiftAnEightBitValueBy) + RXBuffer[24]);
            geminiOperationalConfigParameters.Interval6 = Convert.ToUInt16((RXBuffer[25] << Globals.shiftAnEightBitValueBy) + RXBuffer[26]);
            geminiOperationalConfigParameters.Interval7 = Convert.ToUInt16((RXBuffer[27] << Globals.shiftAnEightBitValueBy) + RXBuffer[28]);
            geminiOperationalConfigParameters.Interval8 = Convert.ToUInt16((RXBuffer[29] << Globals.shiftAnEightBitValueBy) + RXBuffer[30]);
            geminiOperationalConfigParameters.Interval9 = Convert.ToUInt16((RXBuffer[31] << Globals.shiftAnEightBitValueBy) + RXBuffer[32]);
            geminiOperationalConfigParameters.Interval10 = Convert.ToUInt16((RXBuffer[33] << Globals.shiftAnEightBitValueBy) + RXBuffer[34]);
            geminiOperationalConfigParameters.Interval11 = Convert.ToUInt16((RXBuffer[35] << Globals.shiftAnEightBitValueBy) + RXBuffer[36]);
            geminiOperationalConfigParameters.Interval12 = Convert.ToUInt16((RXBuffer[37] << Globals.shiftAnEightBitValueBy) + RXBuffer[38]);
        }

        /// <summary>
        /// Closing the form first sets _shouldStop, which refreshESNButton_Click clears before
        /// starting a scan. It then stops any Bluetooth scan before disposing the form.
        /// </summary>
        private void redXButton_Click(Object sender, EventArgs e)
        {
            _shouldStop = true;
            // The scan is cancelled before Dispose so the form is torn down after the scan has
            // been told to stop.
            cancelBluetoothScan();
            Dispose();
        }

        /// <summary>
        /// Rebuilds the ESN list from scratch over whichever transport is selected. It exits early
        /// with a prompt when Windows reports no serial ports at all, even in Bluetooth mode.
        /// </summary>
        private void refreshESNButton_Click(Object sender, EventArgs e)
        {
            // Stopping the timer keeps TalteviaTimer_Tick from re-enabling device controls while
            // the scan runs.
            TalteviaTimer.Stop();
            ProgOnceAlready = false;
            int comPortsCount = SerialPort.GetPortNames().Length;
            String programVersion = String.Format(Assembly.GetExecutingAssembly().GetName().Version.ToString().Substring(0, 6));
            logWrite.generalLogWriting("Program Version: " + programVersion + "  | Serial ports: " + comPortsCount);
            if (comPortsCount == 0)
            {
                using (myMessageBox myMsgBox = new myMessageBox("Please connect SMARTONEs to PC\n", "Info", true))
                {
                    myMsgBox.ShowDialog();
                }
                return;
            }
            else
            {
                // Sizes the error tracker to the current port count before any scan uses it.
                sCOMSError.setArraySize(comPortsCount);
                talkToDeviceEnable(false);
                firmwareESNListView.Items.Clear();
                // The header count starts at 0 and is updated as devices are found.
                ESNColumnHeader.Text = "ESN - (" + 0 + ")";
                firmwareESNListView.Refresh();
                _shouldStop = false;
                bluetoothRadioButton.Enabled = false;
                serialPortRadioButton.Enabled = false;
                programButton.Enabled = false;

                // The transport choice and program button are disabled above, so the user cannot
                // switch transports while a scan is running.
                if (serialPortRadioButton.Checked)
                {
                    // queryESN runs on its own thread so the UI thread stays responsive during the
                    // serial scan.
                    Thread refreshESNScan = new Thread(() => queryESN(true));
                    refreshESNScan.Start();
                }
                else if (bluetoothRadioButton.Checked)
                {
                    // The event handler is subscribed before the scan thread starts, so no
                    // device-detection event can be raised before a handler is attached.
                    subscribeBluetoothEvent();
                    bluetoothScanThread = new Thread(bluetoothCommand.detectDeviceInitial);
                    bluetoothScanThread.Start();
                }
            }
        }

        /// <summary>
        /// Switches the form to Reduced (relocation) mode. It rearranges tabs, hides motion-related
        /// controls and resets the form. Nothing happens when the button is not checked or the mode
        /// is already Reduced.
        /// </summary>
        private void relocationModeRadioButton_Click(Object sender, EventArgs e)
        {
            // loadOrReset is forced to true for the whole switch. Handlers fired by these changes,
            // such as TimeOfDay_CB_CheckedChanged, then stay silent. The saved value is restored
            // at the end.
            bool tempLoadOrReset = loadOrReset;
            loadOrReset = true;
            if (relocationModeRadioButton.Checked && modeOfOperation != Mode_Of_Operation.Reduced)
            {
                if (modeOfOperation == Mode_Of_Operation.Standard || modeOfOperation == Mode_Of_Operation.StandardWO)
                {
                    // Each page is removed only if present, and then reinserted at fixed positions
                    // 1 to 3. This leaves exactly one copy in a known order, while the motion and
                    // location-message pages stay out.
                    if (MineControl1.TabPages.Contains(motionSettingsTabPage))
                        MineControl1.TabPages.Remove(motionSettingsTabPage);
                    if (MineControl1.TabPages.Contains(locationMessagesTabPage))
                        MineControl1.TabPages.Remove(locationMessagesTabPage);
                    if (MineControl1.TabPages.Contains(optionsTabPage))
                        MineControl1.TabPages.Remove(optionsTabPage);
                    if (MineControl1.TabPages.Contains(insideSquareTabPage))
                        MineControl1.TabPages.Remove(insideSquareTabPage);
                    if (MineControl1.TabPages.Contains(inputSettingsTabPage))
                        MineControl1.TabPages.Remove(inputSettingsTabPage);

                    MineControl1.TabPages.Insert(1, insideSquareTabPage);
                    MineControl1.TabPages.Insert(2, inputSettingsTabPage);
                    MineControl1.TabPages.Insert(3, optionsTabPage);
                    motionModePanel.Visible = false;
                    speedAndHeadingCheckbox.Visible = false;
                    groupBox2.Visible = false;
                    if (relocationModeRadioButton.Checked == false)
                    {
                        relocationModeRadioButton.Checked = true;
                    }
                }

                // The mode is set before resetFormParameters so the reset runs for Reduced mode.
                // Unchecking TimeOfDay_CB afterwards runs its handler, which the loadOrReset flag
                // keeps silent.
                modeOfOperation = Mode_Of_Operation.Reduced;
                resetFormParameters();
                TimeOfDay_CB.Checked = false;
                TimeOfDay_CB.Visible = false;
                changeOfLocationMessagePanel.Visible = false;
                relocationRecenteringMessagePanel.Visible = true;

                // A count of 2 means the vibration tabs are missing. All three controls get their
                // vibration page at index 2, which relies on the three controls gaining and losing
                // these pages together.
                if (accumulateCountMessageTabControl.TabPages.Count == 2)
                {
                    inputStateMessageTabControl.TabPages.Insert(2, inputStateMessageVibTabPage);
                    inputMessageIntervalTabControl.TabPages.Insert(2, inputMessageIntervalVibTabPage);
                    accumulateCountMessageTabControl.TabPages.Insert(2, accumulateCountMessageVibTabPage);
                }

                // The background image and the accumulate label change to reflect that vibration
                // is now part of the message interval.
                BackgroundImage = SMARTONEB.Properties.Resources.smartoneBG_RM;
                accumIntervalLabel.Text = "Message Interval for Inputs and Vibration:";
                insideCOLIntervalEnabledCheckBox.Checked = false;
            }

            // Clearing gps_error_shown_once lets the GPS error be shown again after the mode
            // change.
            gps_error_shown_once = false;
            loadOrReset = tempLoadOrReset;
        }

        /// <summary>
        /// Removes a time from timeIntervalListBox and marks its slot in both backing arrays with
        /// 65535. Then it re-enables the add controls if there is room. A lone entry is removed
        /// even when nothing is selected.
        /// </summary>
        private void removeButton_Click(Object sender, EventArgs e)
        {
            bool singleTimeInList = (timeIntervalListBox.Items.Count == 1);
            if (singleTimeInList || timeIntervalListBox.SelectedIndices.Count != 0)
            {
                if (timeIntervalListBox.Items.Count == 1)
                {
                    // 65535 marks an empty slot in both the numeric array and the string array.
                    GMT_TimesArray[0] = "65535";
                    timeIntervalArray[0] = 65535;

                    timeIntervalListBox.Items.RemoveAt(0);
                }
                else
                {
                    // The selected list index is used as the array index, which assumes the arrays
                    // line up with the list order.
                    GMT_TimesArray[timeIntervalListBox.SelectedIndex] = "65535";
                    timeIntervalArray[timeIntervalListBox.SelectedIndex] = 65535;

                    timeIntervalListBox.Items.Remove(timeIntervalListBox.SelectedItem);
                    timeIntervalListBox.Items.Remove(timeIntervalListBox.SelectedItem);
                }

                // After sorting, the 65535 marker in the numeric array falls after every smaller
                // entry, so the filled slots stay at the front.
                Array.Sort(timeIntervalArray);
                Array.Sort(GMT_TimesArray);
                timeIntervalListBox.Refresh();
            }
            else if (timeIntervalListBox.SelectedIndices.Count == 0)
            {
                if (timesOfDayMessageRadioButton.Checked)
                {
                    MessageBox.Show("Please select a Time of Day to remove!", "Select a Time of Day",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show("No times are added to the list!", "Add an Interval", MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                }
            }

            // The entry count becomes the next free array slot for the add handler.
            timeIntervalArrayIndex = timeIntervalListBox.Items.Count;
            timeIntervalListBox.ClearSelected();

            // Times-of-day mode allows up to 12 entries and interval mode allows 1. For example,
            // removing one of 12 times of day leaves 11, which re-enables Add.
            if ((timesOfDayMessageRadioButton.Checked && timeIntervalArrayIndex <= 11) ||
                (!timesOfDayMessageRadioButton.Checked && timeIntervalArrayIndex < 1))
            {
                addButton.Enabled = true;
                daysNUD.Enabled = true;
                daysLabel.Enabled = true;
                hoursNUD.Enabled = true;
                hoursLabel.Enabled = true;
                minsNUD.Enabled = true;
                minsLabel.Enabled = true;
            }

            // The hint text is shown again once the list is empty.
            if (timeIntervalArrayIndex == 0)
            {
                messageListBox.Visible = true;
            }

            daysNUD.Select();
        }

        /// <summary>
        /// Limits the replace-battery interval spinners. A day count of 45 or more caps hours and
        /// minutes at 0. When days and hours are both 0, minutes are held at a minimum of 35.
        /// </summary>
        private void replaceBatteryInterval_NUD(Object sender, EventArgs e)
        {
            // Detaching the handler first means that setting minutes to 35 below does not re-enter
            // this method. It is reattached at the end.
            replaceBatteryIntervalMinsNUD.ValueChanged -= replaceBatteryInterval_NUD;
            if (sender.Equals(replaceBatteryIntervalDaysNUD))
            {
                // Only a change to the days spinner moves the caps. For example, 45 days gives an
                // hours and minutes maximum of 0, while 44 days restores 23 and 59.
                if (replaceBatteryIntervalDaysNUD.Value >= 45)
                {
                    replaceBatteryIntervalHoursNUD.Maximum = 0;
                    replaceBatteryIntervalMinsNUD.Maximum = 0;
                }
                else
                {
                    replaceBatteryIntervalHoursNUD.Maximum = 23;
                    replaceBatteryIntervalMinsNUD.Maximum = 59;
                }
            }

            // For example, 0 days, 0 hours and 10 minutes becomes 35 minutes.
            if (replaceBatteryIntervalDaysNUD.Value == 0 && replaceBatteryIntervalHoursNUD.Value == 0 &&
                replaceBatteryIntervalMinsNUD.Value < 35)
            {
                replaceBatteryIntervalMinsNUD.Value = 35;
            }
            replaceBatteryIntervalMinsNUD.ValueChanged += replaceBatteryInterval_NUD;
        }

        /// <summary>
        /// Enables the interval panel to match the checkbox. Every toggle, on or off, resets the
        /// interval to 1 day 0 hours 0 minutes.
        /// </summary>
        private void replaceBatteryMessageIntervalCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            replaceBatteryIntervalPanel.Enabled = replaceBatteryIntervalCheckBox.Checked;
            replaceBatteryIntervalDaysNUD.Value = 1;
            replaceBatteryIntervalHoursNUD.Value = 0;
            replaceBatteryIntervalMinsNUD.Value = 0;
        }

        /// <summary>
        /// Saves the current form settings as a binary configuration file. Times-of-day mode with
        /// an empty list is refused before the file dialog opens.
        /// </summary>
        private void saveConfigurationToolStripMenuItem_Click(Object sender, EventArgs e)
        {
            if (timesOfDayMessageRadioButton.Checked && timeIntervalListBox.Items.Count == 0)
            {
                using (myMessageBox myMsgBox = new myMessageBox("Please Add a Time of Day or Select Interval Messaging!\n", "Info", true))
                {
                    myMsgBox.ShowDialog();
                }
                return;
            }
            // Show the dialog and get result.
            if (geminiSaveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Deletes the old file if it exists.
                if (File.Exists(geminiSaveFileDialog.FileName))
                {
                    // The FileStream below uses FileMode.CreateNew, which throws if the file
                    // already exists. Any file the user chose to overwrite is therefore deleted
                    // first.
                    File.Delete(geminiSaveFileDialog.FileName);
                }

                // The retrieve calls copy control values into the parameter structures. The update
                // calls then hand those structures to the config objects. Both must finish before
                // updateFileWriteBuffer builds the bytes.
                retrieveOperationalConfigParameters();
                retrieveMotionCOLConfigParameters();
                retrieveAccumCountConfigParameters();
                retrieveAccelerometerConfigParameters();
                myOpConfig.updateOperationalConfigParameters(geminiOperationalConfigParameters);
                myMotionConfig.updateMotionCOLConfigParameters(geminiMotionCOLParameters);
                myAccumConfig.updateAccumCountConfigParameters(geminiAccumCountParameters);
                myAccelerometerConfig.updateSmartOneCAccelerationParameters(smartOneCAccelerometerParameters);
                myS1CMotionConfig.updateS1CMotionCOLConfigParameters(smartOneCMotionCOLParameters);

                // Speed and heading is written as 1 only when enabled, and as 0 otherwise.
                smartOneSolarSpeedAndHeadingParameter.Enabled = 0; // Off
                if (speedAndHeadingStatus == Speed_And_Heading.Enabled)
                {
                    smartOneSolarSpeedAndHeadingParameter.Enabled = 1;
                }

                // Enabled is zeroed before the bits are built from it. Any bit whose setting
                // matches none of the branches below therefore stays 0.
                smartOneSolarPowerOnOffParameter.Enabled = 0; // off

                /* Bits of Solar Power and On / Off Parameter
                 0 	Power Off/On 
                 1 	Beaconing Enabled
                 2	Input 1 Type
                 3	Input 2 Type
                 4	AirFinder
                  
                */
                int Power_Bit = 0;
                int Beaconing_Bit = 1;
                int Input1_Wet_Dry_Bit = 2;
                int Input2_Wet_Dry_Bit = 3;
                int AirFinder_Bit = 4;

                // The byte's bits are laid out as documented above: bit 0 power, 1 beaconing, 2
                // and 3 input types (wet sets the bit), 4 AirFinder. Bits 5 to 7 stay 0.
                BitArray powerOnOffBits = new BitArray(new byte[] { smartOneSolarPowerOnOffParameter.Enabled });
                if (powerOnOffCurrentOperation == Power_On_Off.PowerOn)
                {
                    powerOnOffBits.Set(Power_Bit, true);
                }
                else if (powerOnOffCurrentOperation == Power_On_Off.PowerOff)
                {
                    powerOnOffBits.Set(Power_Bit, false);
                }

                if (checkBoxBeaconingEnabled.Checked)
                {
                    powerOnOffBits.Set(Beaconing_Bit, true);
                }
                else
                {
                    powerOnOffBits.Set(Beaconing_Bit, false);
                }

                if (input1Type == Input1Type.Wet)
                {
                    powerOnOffBits.Set(Input1_Wet_Dry_Bit, true);
                }
                else if (input1Type == Input1Type.Dry)
                {
                    powerOnOffBits.Set(Input1_Wet_Dry_Bit, false);
                }

                if (input2Type == Input2Type.Wet)
                {
                    powerOnOffBits.Set(Input2_Wet_Dry_Bit, true);
                }
                else if (input2Type == Input2Type.Dry)
                {
                    powerOnOffBits.Set(Input2_Wet_Dry_Bit, false);
                }

                if (checkboxAirFinder.Checked)
                {
                    powerOnOffBits.Set(AirFinder_Bit, true);
                }
                else
                {
                    powerOnOffBits.Set(AirFinder_Bit, false);
                }

                // ConvertToByte folds the bit array back into the byte. updateFileWriteBuffer must
                // come after this so the file includes the new power/options byte.
                smartOneSolarPowerOnOffParameter.Enabled = ConvertToByte(powerOnOffBits);
                updateFileWriteBuffer();

                // The using blocks dispose the writer and the stream even if the write throws.
                using (FileStream fs = new FileStream(geminiSaveFileDialog.FileName, FileMode.CreateNew))
                {
                    using (BinaryWriter w = new BinaryWriter(fs))
                    {
                        // Writes a block of bytes to this stream using data from
                        // a byte array.
                        w.Write(fileWriteBuffer);
                        w.Close();
                    }

                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Passes the product page address to Process.Start, which opens it through the shell,
        /// normally in the default browser.
        /// </summary>
        private void sMARTONEWebsiteToolStripMenuItem_Click(Object sender, EventArgs e)
        {
            Process.Start("http://shop.vendor.example/index.php?main_page=product_info&products_id=79");
        }

        /// <summary>
        /// Same as the handler above, for the SmartOne C product page.
        /// </summary>
        private void sMARTONECWebsiteToolStripMenuItem_Click(Object sender, EventArgs e)
        {
            Process.Start("https://www.vendor.example/en-us/products/asset-management/smartonec");
        }

        /// <summary>
        /// Same as the handlers above, for the SmartOne Solar product page.
        /// </summary>
        private void sMARTONESolarWebsiteToolStripMenuItem_Click(Object sender, EventArgs e)
        {
            Process.Start("https://www.vendor.example/en-us/products/asset-management/smartonesolar");
        }

        /// <summary>
        /// Enables the statistics panel to match the checkbox. Every toggle resets the interval to
        /// 30 days 0 hours 0 minutes.
        /// </summary>
        private void statisticsIntervalCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            statisticsIntervalPanel.Enabled = statisticsIntervalCheckBox.Checked;
            statisticsIntervalDaysNUD.Value = 30;
            statisticsIntervalHoursNUD.Value = 0;
            statisticsIntervalMinsNUD.Value = 0;
        }

        /// <summary>
        /// Applies the same limits as replaceBatteryInterval_NUD to the statistics spinners: a
        /// 45-day cap on hours and minutes, and a 35-minute minimum when days and hours are 0.
        /// </summary>
        private void statisticsInterval_NUD(Object sender, EventArgs e)
        {
            // The minutes handler is detached while minutes may be forced to 35, so the change
            // does not re-enter this method.
            statisticsIntervalMinsNUD.ValueChanged -= statisticsInterval_NUD;
            if (sender.Equals(statisticsIntervalDaysNUD))
            {
                if (statisticsIntervalDaysNUD.Value >= 45)
                {
                    statisticsIntervalHoursNUD.Maximum = 0;
                    statisticsIntervalMinsNUD.Maximum = 0;
                }
                else
                {
                    statisticsIntervalHoursNUD.Maximum = 23;
                    statisticsIntervalMinsNUD.Maximum = 59;
                }
            }

            if (statisticsIntervalDaysNUD.Value == 0 && statisticsIntervalHoursNUD.Value == 0 &&
                statisticsIntervalMinsNUD.Value < 35)
            {
                statisticsIntervalMinsNUD.Value = 35;
            }

            statisticsIntervalMinsNUD.ValueChanged += statisticsInterval_NUD;
        }

        /// <summary>
        /// Opens the vibration sensor test form for the ESNs currently listed. The main form is
        /// hidden while the modal test form is open.
        /// </summary>
        private void testVibrationSensorSensitivityToolStripMenuItem_Click(Object sender, EventArgs e)
        {
            // An empty list means no scan has found devices yet, so the user is asked to refresh
            // first.
            int numOfSerialPortDevices = firmwareESNListView.Items.Count;

            if (numOfSerialPortDevices == 0)
            {
                using (myMessageBox myMsgBox = new myMessageBox("Please Refresh ESNs\n", "Info", true))
                {
                    myMsgBox.ShowDialog();
                }

                return;
            }

            Hide();

            // The test form receives an array of the current ListViewItem references, taken when
            // the test starts.
            ListViewItem[] ESN_Items = new ListViewItem[numOfSerialPortDevices];
            firmwareESNListView.Items.CopyTo(ESN_Items, 0);

            // The main form is passed in so the test form can reach it. ShowDialog blocks until
            // the test form closes, and then the main form is shown again.
            using (vibSensorTestingForm testVibSenSen = new vibSensorTestingForm(ESN_Items, this))
            {
                testVibSenSen.ShowDialog();
            }

            Show();
        }

        /// <summary>
        /// Opens Test2Form modally with the current ESN items, in the same hide, show dialog and
        /// show-again pattern as the vibration test. This form is not given the main form.
        /// </summary>
        private void test2ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int numOfSerialPortDevices = firmwareESNListView.Items.Count;

            if (numOfSerialPortDevices == 0)
            {
                using (myMessageBox myMsgBox = new myMessageBox("Please Refresh ESNs\n", "Info", true))
                {
                    myMsgBox.ShowDialog();
                }

                return;
            }

            Hide();

            ListViewItem[] ESN_Items = new ListViewItem[numOfSerialPortDevices];
            firmwareESNListView.Items.CopyTo(ESN_Items, 0);

            using (Test2Form test2 = new Test2Form(ESN_Items))
            {
                test2.ShowDialog();
            }

            Show();
        }

        /// <summary>
        /// Keeps the accumulate time-of-day option consistent. It cannot coexist with any input or
        /// vibration state or interval message, and it requires times-of-day mode. It is only
        /// turned on after the user agrees to switch to that mode.
        /// </summary>
        private void TimeOfDay_CB_CheckedChanged(Object sender, EventArgs e)
        {
            CheckBox timeOfDayCheckBox = sender as CheckBox;

            // If any of the six input and vibration message options is on, the box is forced off.
            // The explanation is shown only outside load or reset.
            if (input1ChangeState_EnabledCheckBox.Checked || input2ChangeState_EnabledCheckBox.Checked ||
                input1Interval_EnabledCheckBox.Checked || input2Interval_EnabledCheckBox.Checked ||
                vibChangeState_EnabledCheckBox.Checked || vibInterval_EnabledCheckBox.Checked)
            {
                if (!loadOrReset)
                {
                    MessageBox.Show(
                        "Accumulate Time of Day Messages cannot be combined with\nUndesired State Message or State Change Message!",
                        "Info", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }

                // The handler is detached while unchecking so this method does not re-enter for
                // the forced change.
                TimeOfDay_CB.CheckedChanged -= TimeOfDay_CB_CheckedChanged;
                TimeOfDay_CB.Checked = false;
                TimeOfDay_CB.CheckedChanged += TimeOfDay_CB_CheckedChanged;

                return;
            }

            // In times-of-day mode, checking the box swaps the interval panel for the times-of-day
            // panel and selects accumulation.
            if (TimeOfDay_CB.Checked)
            {
                if (timesOfDayMessageRadioButton.Checked)
                {
                    accumCountMessageIntervalPanel.Visible = false;
                    AccumulateTimesOfDay_Label.Visible = true;
                    TimesOfDay_Panel.Visible = true;
                    accumulationRB.Checked = true;
                }
                else
                {
                    // Unchecking first re-enters this handler through its else branch, which
                    // restores the interval panel. The box is only rechecked if the user confirms
                    // the switch, and never while UpdateFromDevice is set.
                    TimeOfDay_CB.Checked = false;
                    if (!UpdateFromDevice && MessageBox.Show(
                            "This will erase Location Interval Messaging.\n\nPress OK To continue", "Info",
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Information,
                            MessageBoxDefaultButton.Button1) == DialogResult.OK)
                    {
                        // Checking the radio button runs
                        // timesOfDayMessageRadioButton_CheckedChanged, which clears the existing
                        // times. Rechecking the box then re-enters this handler with times-of-day
                        // mode active.
                        timesOfDayMessageRadioButton.Checked = true;

                        timeOfDayCheckBox.Checked = true;
                        accumCountMessageIntervalPanel.Visible = false;
                        AccumulateTimesOfDay_Label.Visible = true;
                        TimesOfDay_Panel.Visible = true;
                        accumulationRB.Checked = true;
                    }
                }
            }
            else
            {
                // Leaving accumulate mode while in times-of-day mode also removes every
                // "Accumulate" entry from the time list.
                if (timesOfDayMessageRadioButton.Checked)
                {
                    AccumulateTimesOfDay_Label.Visible = false;
                    accumCountMessageIntervalPanel.Visible = true;
                    TimesOfDay_Panel.Visible = false;

                    locationRadioButton.Checked = true;
                    // Each match is selected and removed through removeButton_Click, so the
                    // backing arrays are updated too.
                    for (int i = 0; i < timeIntervalListBox.Items.Count; i++)
                    {
                        if (timeIntervalListBox.Items[i].ToString().Contains("Accumulate"))
                        {
                            timeIntervalListBox.SelectedIndex = i;
                            removeButton_Click(this, EventArgs.Empty);
                            // Removal shifts the next item into index i, so i is stepped back to
                            // check that index again. For example, matches at 2 and 3 are both
                            // removed.
                            i--;
                        }
                    }

                    timeIntervalListBox.Refresh();
                }
                else
                {
                    AccumulateTimesOfDay_Label.Visible = false;
                    accumCountMessageIntervalPanel.Visible = true;
                    TimesOfDay_Panel.Visible = false;
                    locationRadioButton.Checked = true;
                }
            }
        }

        /// <summary>
        /// Switches the message interval UI to times of day. It clears the list, hides the days
        /// spinner, shows local and GMT clocks, resizes the list for 11 visible rows and lays out
        /// the buttons beneath it. Nothing is done when the button becomes unchecked.
        /// </summary>
        private void timesOfDayMessageRadioButton_CheckedChanged(Object sender, EventArgs e)
        {
            if (timesOfDayMessageRadioButton.Checked)
            {
                clearButton_Click(this, EventArgs.Empty);
                // Sorting keeps the entered times in order in the list.
                timeIntervalListBox.Sorted = true;

                // A time of day needs only hours and minutes, so the days spinner and its label
                // are hidden.
                daysNUD.Visible = false;
                minsNUD.Enabled = true;
                hoursNUD.Enabled = true;
                daysLabel.Visible = false;
                hoursLabel.Enabled = true;
                minsLabel.Enabled = true;

                minsNUD.Value = 0;
                hoursNUD.Value = 0;
                daysNUD.Value = 0;

                localTimeListBox.Items.Clear();
                localTimeListBox.Items.Add(DateTime.Now.ToString("HH:mm"));
                GMTTimeListBox2.Items.Clear();
                GMTTimeListBox2.Items.Add(DateTime.UtcNow.ToString("HH:mm"));
                localTimeListBox.Refresh();
                GMTTimeListBox2.Refresh();

                CPU_TimePanel.Visible = true;
                locationRadioButton.Checked = true;

                // The list height is 18 pixels plus 11 item heights. For example, an ItemHeight of
                // 13 gives 161 pixels. The remove and clear buttons sit 6 pixels below the list,
                // and the group box is sized to enclose them.
                timeIntervalListBox.Size = new Size(addButton.Location.X + addButton.Width - 11,
                                                    18 + timeIntervalListBox.ItemHeight * 11);
                removeButton.Location = new Point(daysNUD.Location.X,
                                                  timeIntervalListBox.Location.Y + timeIntervalListBox.Size.Height +
                                                  6);
                clearButton.Location = new Point(removeButton.Location.X + removeButton.Size.Width + 6,
                                                 removeButton.Location.Y);
                messageIntervalGroupBox.Size = new Size(addButton.Location.X + addButton.Width + 11,
                                                        removeButton.Location.Y + removeButton.Size.Height + 10);
                messageIntervalGroupBox.Text = "Time(s) of Day";

                messageListBox.Text = "Add a Time of Day to enable Location messages";

                // The GMT notice is skipped while settings are being loaded from a device.
                if(!UpdateFromDevice)
                    displayMessage("The SMARTONE follows a schedule based on GMT times.  \nIt will NOT adjust for any daylight savings time or time zone changes under any circumstance.", "Info");


                timeIntervalArrayIndex = 0;

                clearButton_Click(this, EventArgs.Empty);


                hours = "00";
                minutes = "00";

                // The hour and minute strings are reset to "00" before GMT_ModeChanged runs.
                GMT_ModeChanged();
            }
        }

        /// <summary>
        /// Polls for the end of programming and refreshes the clock displays. The clocks update
        /// only on every seventh tick, because counter runs from 0 to 6.
        /// </summary>
        private void TalteviaTimer_Tick(Object sender, EventArgs e)
        {
            // Once programming reports finished, device controls are re-enabled. Both status flags
            // are cleared so this block runs once per programming run, and the interval is set to
            // 10000 ms.
            if (ProgrammingStatus.GetProgrammingStatus())
            {
                talkToDeviceEnable(true);
                openProgrammingHistoryToolStripMenuItem.Enabled = true;
                refreshESNButton.Enabled = true;
                ProgrammingStatus.SetProgrammingStatus(false);
                ProgrammingStatus.SetHasStarted(false);
                TalteviaTimer.Interval = 10000;
            }

            // When counter reaches 6, the clocks are refreshed (in times-of-day mode only).
            // counter is set to -1 so the increment below brings it back to 0.
            if (counter >= 6)
            {
                if (timesOfDayMessageRadioButton.Checked)
                {
                    localTimeListBox.Items.Clear();
                    localTimeListBox.Items.Add(DateTime.Now.ToString("HH:mm"));
                    GMTTimeListBox2.Items.Clear();
                    GMTTimeListBox2.Items.Add(DateTime.UtcNow.ToString("HH:mm"));
                    localTimeListBox.Refresh();
                    GMTTimeListBox2.Refresh();
                }

                counter = -1;
            }

            counter++;
        }

        /// <summary>
        /// Hides the tool message box after toolTimerDelaySecs ticks, then stops the timer and
        /// zeroes the counter so the next tooltip starts its count from 0.
        /// </summary>
        private void toolTipTimer_Tick(Object sender, EventArgs e)
        {
            toolTimerCounter++;
            if (toolTimerCounter >= toolTimerDelaySecs)
            {
                toolMessageBox.Hide();
                toolTipTimer.Stop();
                toolTimerCounter = 0;
            }
        }
    }
}

#pragma warning restore 1591
