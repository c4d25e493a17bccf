/*
 * Event handlers of the main configuration form that read diagnostics and configuration from
 * connected units, load a saved history entry into the form, program units and keep several
 * numeric inputs in range. Units come from firmwareESNListView, where the item text is the ESN and
 * SubItems[2] is the COM port; the handlers take the only item or the first selected one. Serial
 * reads share the form's RXBuffer field, which each path fills, checks and then clears or
 * replaces. Bluetooth paths hand the work to bluetoothCommand after subscribeBluetoothEvent.
 * Loading and reading rebuild the form with resetFormParameters, a forced tracking-mode click and
 * updateFormParametersFromDevice.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace SMARTONEB
{
    public partial class geminiConfigToolForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Sends the diagnostic query to one unit. On the serial path it reads one framed reply,
        /// checks its CRC and command byte, stores the 21 payload bytes in geminiQueryStateResponse
        /// and opens statsForm. The Bluetooth path only sends the query here.
        /// successfullyExtractedData is a shared field: it decides whether the dialog opens, and it
        /// is reset to false once the dialog has been shown.
        /// </summary>
        private void loadStatisticalInformationToolStripMenuItem_Click(object sender, System.EventArgs e)
        {

            // The refresh and the short sleep let the form repaint before the blocking serial work
            // starts on the UI thread.
            this.Refresh();
            System.Threading.Thread.Sleep(100);

            // Five-byte request. Its second byte (5) is also used below as the number of bytes to
            // write, so it has to equal the array length.
            byte[] diagMessage = { 0xAA, 0x05, 0x44, 0xF9, 0xC0 };
            String cmComPort = string.Empty;

            String cmESN = string.Empty;
            ListViewItem cmListViewItem = new ListViewItem();
            byte cmRxIndex = 0;
            int cmDataLength = 0;
            bool cmFrameComplete = false;
            // Unit selection: no items shows a prompt and stops, one item is used without needing
            // a selection, and with several items one must be selected.
            int cmLVItemCnt = firmwareESNListView.Items.Count;
            if (cmLVItemCnt == 0)
            {
                using (myMessageBox mess = new myMessageBox("Please Refresh ESNs\n", "Info", true)) { mess.ShowDialog(); }
                return;
            }
            else if (cmLVItemCnt == 1)
            {
                cmListViewItem = firmwareESNListView.Items[0];
            }
            else
            {
                if (firmwareESNListView.SelectedItems.Count == 0)
                {
                    using (myMessageBox mess = new myMessageBox("Please Select an ESN\n", "Info", true)) { mess.ShowDialog(); }
                    return;
                }

                // If more than one item is selected, the first selected item in list order is used
                // and the rest are ignored.
                foreach (ListViewItem lvi in firmwareESNListView.Items)
                {
                    if (lvi.Selected) { cmListViewItem = lvi; break; }
                }
            }
            cmESN = cmListViewItem.Text;
            // SubItems[2] holds the COM port name used to open the serial port. SubItems[0] is the
            // item text itself.
            cmComPort = cmListViewItem.SubItems[2].Text;
            // Clearing the selection means the next action on a list with several items needs a
            // fresh selection.
            cmListViewItem.Selected = false;

            // Centres the wait box over this form. For example, a 600-wide form at X 100 and a
            // 200-wide box give X = 100 + (600 - 200) / 2 = 300.
            newMessageMessBox.Location = new System.Drawing.Point(Location.X + (Width - newMessageMessBox.Width) / 2, Location.Y + (Height - newMessageMessBox.Height) / 2);
            newMessageMessBox.myMessageBoxLabel.Text = "Unit attempting to retrieve SMARTONE Diagnostic Information.\nPlease wait until communication is completed.";
            newMessageMessBox.Show();
            newMessageMessBox.Activate();
            newMessageMessBox.Refresh();
            System.Threading.Thread.Sleep(100);

            // Only one transport runs. With neither radio button checked nothing is sent, and
            // successfullyExtractedData keeps its current value.
            if (bluetoothRadioButton.Checked)
            {
                subscribeBluetoothEvent();
                // SubItems[0] is the ESN text, parsed to int for the Bluetooth command. Any reply
                // is handled through the subscribed event, not in this method.
                bluetoothCommand.sendMessage(global::Bluetooth.BluetoothCommandType.QueryState, System.Convert.ToInt32(cmListViewItem.SubItems[0].Text), diagMessage);
            }
            else if (serialPortRadioButton.Checked)
            {
                // Opens at 9600 baud, 8 data bits, no parity and one stop bit. The using block
                // disposes the port when the block is left.
                using (System.IO.Ports.SerialPort cmSerialPort = new System.IO.Ports.SerialPort(cmComPort, 9600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One))
                {
                    // DTR stays low while the port is set up and is raised just before Open.
                    cmSerialPort.DtrEnable = false;
                    if (!cmSerialPort.IsOpen)
                    {
                        try
                        {
                            cmSerialPort.PortName = cmComPort;
                            // requeryESN runs inside the try, so any exception it throws is also
                            // reported as Error 4509.
                            requeryESN();
                            cmRxIndex = 0;
                            cmSerialPort.DtrEnable = true;
                            cmSerialPort.Open();
                            System.Threading.Thread.Sleep(1500);

                            cmSerialPort.Write(diagMessage, 0, diagMessage[1]);
                            // Each Read below waits at most 3 s. A timeout throws and ends in the
                            // catch block, which leaves successfullyExtractedData false.
                            cmSerialPort.ReadTimeout = 3000;
                            // Frame assembly: each byte is stored at RXBuffer[cmRxIndex] and the
                            // index advances. A first byte other than 0xAA resets the index, so
                            // the next byte overwrites position 0 and the reader resynchronises on
                            // the start byte. The second byte is the total frame length: 0x1D (29)
                            // gives cmDataLength 24, and the loop ends once 29 bytes are stored.
                            while (!cmFrameComplete)
                            {
                                cmSerialPort.Read(RXBuffer, cmRxIndex++, 1);
                                if (RXBuffer[0] == 0xaa)
                                {
                                    if (cmRxIndex >= 2)
                                    {
                                        if (cmRxIndex == 2)
                                        {
                                            // Computed once, when exactly two bytes are in. A
                                            // length byte above 50 makes this exceed 45, which
                                            // ends the loop at once without reading further.
                                            cmDataLength = RXBuffer[1] - 5;
                                        }
                                        // A length byte of 0 never satisfies the second test, so
                                        // such a frame only ends through the read timeout.
                                        if (cmDataLength > 45) { cmRxIndex = 0; cmFrameComplete = true; }
                                        else if ((RXBuffer[1] > 0) && (cmRxIndex >= RXBuffer[1])) { cmRxIndex = 0; cmFrameComplete = true; }
                                    }

                                }
                                else { cmRxIndex = 0; }
                            }

                            // The CRC is checked over the whole received buffer before any field
                            // is used. On failure the statistics dialog is not shown.
                            if (CRCFunctions.Check16CRC(RXBuffer))
                            {
                                // The reply's third byte must echo the request's command byte. A
                                // frame that passes the CRC check but answers a different command
                                // is rejected.
                                if (RXBuffer[2] != diagMessage[2])
                                {
                                    System.Windows.Forms.MessageBox.Show("A communication error occurred.  Please try again.",
                                                                          "Error",
                                                                          System.Windows.Forms.MessageBoxButtons.OK,
                                                                          System.Windows.Forms.MessageBoxIcon.Error);
                                    successfullyExtractedData = false;
                                }
                                else
                                {
                                    // The payload is the 21 bytes after the start byte, length
                                    // byte and command byte, that is RXBuffer[3] through
                                    // RXBuffer[23].
                                    byte[] cmNewRXBuffer = new byte[21];
                                    Array.ConstrainedCopy(RXBuffer, 3, cmNewRXBuffer, 0, cmNewRXBuffer.Length);
                                    // Console dump of the payload as spaced hex, using
                                    // ByteArrayToHexString below.
                                    Console.WriteLine("New Array:" + ByteArrayToHexString(cmNewRXBuffer));
                                    geminiQueryStateResponse.UpdateVariables(cmNewRXBuffer);
                                    successfullyExtractedData = true;
                                }
                            }
                            else
                            {
                                successfullyExtractedData = false;
                                using (myMessageBox mess = new myMessageBox("CRC Error -> 0x" + diagMessage[2].ToString("X") , "Error", true))
                                { mess.ShowDialog(); }
                            }
                            // Clearing the shared buffer after a completed read keeps old bytes
                            // out of the next start-byte test at RXBuffer[0].
                            Array.Clear(RXBuffer, 0, RXBuffer.Length);

                            cmFrameComplete = false;
                        }
                        catch (Exception exc)
                        {
                            // Any serial or parsing exception is shown with the port name appended
                            // to the error title.
                            this.displayMessage(exc.Message, "Error 4509 " + cmComPort);
                            exc = null;
                            successfullyExtractedData = false;
                        }
                        finally
                        {
                            // The port is closed on every path. The using block then disposes it.
                            if (cmSerialPort.IsOpen) { cmSerialPort.Close(); }
                        }
                    }
                }
            }
            // Runs for both transports, so on the Bluetooth path the wait box is hidden as soon as
            // the send call returns.
            newMessageMessBox.Hide();
            this.Refresh();
            if (successfullyExtractedData)
            {
                successfullyExtractedData = false;
                // statsForm receives the result of geminiQueryStateResponse.Clone() cast with as,
                // together with the ESN string. The as-cast yields null if Clone returns another
                // type.
                using (statsForm t = new statsForm(geminiQueryStateResponse.Clone() as cQueryStateResponse, cmESN))
                {
                    t.ShowDialog();
                }

            }

        }
        /// <summary>
        /// Formats each byte as two lowercase hex digits followed by a space. For example, {0x0A,
        /// 0xFF} gives "0a ff " with a trailing space. An empty array gives an empty string, and a
        /// null array throws at ba.Length.
        /// </summary>
        public string ByteArrayToHexString(byte[] ba)
        {
            // The capacity of two characters per byte is only a starting size; the builder grows
            // to make room for the spaces.
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2} ", b);
            return hex.ToString();
        }

        /// <summary>
        /// Forwards every tab change on MineControl1 to mineControlIndexProcessing.
        /// </summary>
        private void mineControl1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            mineControlIndexProcessing();
        }

        private void minimizeButton_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }
        /// <summary>
        /// Moves MineControl1 forward one tab; index 2 becomes 3. An index outside 0..TabCount-1,
        /// such as -1 when nothing is selected, is first reset to 0, so the result is tab 1.
        /// </summary>
        private void nextButton_Click(object sender, EventArgs e)
        {
            int i = MineControl1.SelectedIndex;
            if (i >= MineControl1.TabCount || i < 0)
            {
                i = 0;
            }
            MineControl1.SelectedIndex = ++i;
        }

        /// <summary>
        /// Shows newDefaultConfigForm and, only on a Yes answer, rebuilds the form with defaults
        /// and returns to the first tab. loadOrReset is forced true meanwhile and restored to its
        /// earlier value whatever the answer. gps_error_shown_once is always cleared.
        /// </summary>
        private void newDefaultConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool old = loadOrReset;
            loadOrReset = true;
            using (newDefaultConfigForm t = new newDefaultConfigForm())
            {
                if (t.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                {
                    this.resetFormParameters();
                    trackingModeRadioButton.Checked = true;
                    // Setting Checked raises CheckedChanged but not Click, so the click handler is
                    // called directly to apply tracking mode.
                    this.trackingModeRadioButton_Click(this, EventArgs.Empty);
                    MineControl1.SelectedIndex = 0;
                }
            }
            loadOrReset = old;
            gps_error_shown_once = false;
        }

        /// <summary>
        /// Shared ValueChanged handler of daysNUD, hoursNUD and minsNUD that keeps the normal
        /// interval in range. It first detaches itself from all three controls, because lowering a
        /// Maximum below the current Value or setting minsNUD.Value raises ValueChanged again and
        /// would re-enter this method. It re-attaches at the end.
        /// </summary>
        private void normalInterval_NUD(object sender, System.EventArgs e)
        {
            this.daysNUD.ValueChanged -= new System.EventHandler(this.normalInterval_NUD);
            this.hoursNUD.ValueChanged -= new System.EventHandler(this.normalInterval_NUD);
            this.minsNUD.ValueChanged -= new System.EventHandler(this.normalInterval_NUD);

            // Only a change in days adjusts the limits. At 45 days or more, the hour and minute
            // maxima drop to 0, which clamps those values to 0. Below 45, the full 23 hours and 59
            // minutes are allowed again.
            if (sender.Equals(daysNUD))
            {
                if (daysNUD.Value >= new decimal(45))
                {
                    hoursNUD.Maximum = 0m;
                    minsNUD.Maximum = 0m;
                }
                else
                {
                    hoursNUD.Maximum = 23m;
                    minsNUD.Maximum = 59m;
                }
            }
            // Outside time-of-day messaging the interval has a 35-minute floor: 0d 0h 20m becomes
            // 0d 0h 35m, while 0d 1h 5m is left alone.
            if (!timesOfDayMessageRadioButton.Checked)
            {
                if (daysNUD.Value == 0 && hoursNUD.Value == 0 && minsNUD.Value < new decimal(35))
                {
                    minsNUD.Value = new decimal(35);
                }
            }

            this.daysNUD.ValueChanged += new System.EventHandler(this.normalInterval_NUD);
            this.hoursNUD.ValueChanged += new System.EventHandler(this.normalInterval_NUD);
            this.minsNUD.ValueChanged += new System.EventHandler(this.normalInterval_NUD);
        }
        /// <summary>
        /// Reads the history file and lets the user pick an entry in programmingHistoryForm. The
        /// entry's parameter blocks are validated one after another, and only then is the entry
        /// loaded into the form. The file is created empty when missing; an empty file splits into
        /// one empty string, which the IsNullOrEmpty test below skips.
        /// </summary>
        private void openProgrammingHistoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string location = "C:/Taltevia/Files/History.thist2";

            bool old = loadOrReset;
            // Both flags are cleared before loading. After updateFormParametersFromDevice they
            // decide which minimum-distance warnings are shown, and a completed load clears them
            // again.
            IsOldParameter = false;
            IsOldParameter1 = false;
            if (!System.IO.File.Exists(location)) { System.IO.File.Create(location).Dispose(); }

            // The reader detects a byte-order mark, and the file stays open while the dialog is
            // shown.
            using (System.IO.FileStream fs = System.IO.File.OpenRead(location))
            using (System.IO.StreamReader sr = new System.IO.StreamReader(fs, true))
            {
            // Each line of the history file is one entry. historyForm.count, taken from the dialog,
            // indexes into these lines. An index past the end throws, and the catch below reports it.
            string[] historyLines = sr.ReadToEnd().Split('\n');
            using (programmingHistoryForm historyForm = new programmingHistoryForm())
            {
                if (historyForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        System.Console.WriteLine("Selected: " + historyForm.count);
                        // An empty line, such as the piece after a trailing newline, loads nothing
                        // and shows no message.
                        if (!String.IsNullOrEmpty(historyLines[historyForm.count]))
                        {
                            // The sixth comma-separated field carries the configuration bytes. The
                            // Replace calls strip carriage returns left by \r\n line endings.
                            String[] historyStringsArray = historyLines[historyForm.count].Split(',');

                            byte[] historyData = SMARTONEB.Bluetooth.Utils.ByteUtil.StringToByteArray(historyStringsArray[5].Replace("\r", "").Replace("\r", ""));

                            // historyData layout used by the checks below. Byte 0 chooses the
                            // variant; bytes 1–37 are the operational config and bytes 37–63 the
                            // motion block. The accum/count block starts at byte 71 and is 10
                            // bytes when byte 0 is 0xAA, otherwise 17. Bytes 88–91 are the
                            // accelerometer block, and byte 92 is speed and heading when byte 0 is
                            // 0xAC. Data too short for a copy makes it throw, which the catch
                            // reports.
                            byte[] tempBuffer = new byte[37];

                            Array.Clear(tempBuffer, 0, tempBuffer.Length);
                            Array.ConstrainedCopy(historyData, 1, tempBuffer, 0, tempBuffer.Length);

                            // Each block is validated by parameterChecking under its own name. The
                            // first failure shows an error and returns before updateParams is
                            // called.
                            if (!parameterChecking(tempBuffer, "OpConfig"))
                            {
                                System.Windows.Forms.MessageBox.Show("Configuration file\nhas invalid parameters",
                                                                      "Error",
                                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                                      System.Windows.Forms.MessageBoxIcon.Error);
                                newMessageMessBox.Hide();
                                this.Refresh();
                                return;
                            }

                            // Array.Resize keeps the leading elements, so the buffer is cleared
                            // and then fully overwritten before reuse.
                            Array.Resize(ref tempBuffer, 27);
                            Array.Clear(tempBuffer, 0, tempBuffer.Length);
                            Array.ConstrainedCopy(historyData,
                                37,
                                tempBuffer,
                                0,
                                tempBuffer.Length);

                            if (parameterChecking(tempBuffer, "Motion"))
                            {
                                // Mixed product types alongside valid motion data only produce a
                                // warning; the load continues.
                                if (_areAnySmartOneB && _areAnySmartOneC)
                                {
                                    this.displayMessage(mixedProductsWithMotion, mixedProductsWithMotionTitle);
                                }
                            }
                            else
                            {
                                this.displayMessage("Configuration file\nhas invalid parameters", "Error");
                                newMessageMessBox.Hide();
                                this.Refresh();
                                return;
                            }

                            if (historyData[0] == 0xAA)
                            {
                                Array.Resize(ref tempBuffer, 10);
                                Array.ConstrainedCopy(historyData,
                                    71,
                                    tempBuffer,
                                    0,
                                    tempBuffer.Length);

                                if (!parameterChecking(tempBuffer, "Accum/Count"))
                                {
                                    this.displayMessage("Configuration file\nhas invalid parameters",
                                                                          "Error");
                                    newMessageMessBox.Hide();
                                    this.Refresh();
                                    return;
                                }
                                // For the 0xAA variant, the time-of-day message types and
                                // VibInputSetup on geminiAccumCountParameters are zeroed. This
                                // happens before the accelerometer check, so a later failure still
                                // leaves them zeroed.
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
                                Array.Resize(ref tempBuffer, 17);
                                Array.ConstrainedCopy(historyData,
                                    71,
                                    tempBuffer,
                                    0,
                                    tempBuffer.Length);

                                if (!parameterChecking(tempBuffer, "Accum/Count"))
                                {
                                    System.Windows.Forms.MessageBox.Show("Configuration file\nhas invalid parameters",
                                                                                                  "Error",
                                                                                                  System.Windows.Forms.MessageBoxButtons.OK,
                                                                                                  System.Windows.Forms.MessageBoxIcon.Error);
                                    newMessageMessBox.Hide();
                                    this.Refresh();
                                    return;
                                }
                            }

                            // No Clear is needed here, because the 4-byte copy overwrites every
                            // element.
                            Array.Resize(ref tempBuffer, 4);
                            Array.ConstrainedCopy(historyData,
                                88,
                                tempBuffer,
                                0,
                                tempBuffer.Length);
                            if (!parameterChecking(tempBuffer, "Accelerometer"))
                            {
                                System.Windows.Forms.MessageBox.Show("Configuration file\nhas invalid parameters",
                                                                      "Error",
                                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                                      System.Windows.Forms.MessageBoxIcon.Error);
                                newMessageMessBox.Hide();
                                this.Refresh();
                                return;
                            }

                            if (historyData[0] == 0xAC)
                            {
                                Array.Resize(ref tempBuffer, 1);
                                Array.Clear(tempBuffer, 0, tempBuffer.Length);
                                Array.ConstrainedCopy(historyData, 92, tempBuffer, 0, tempBuffer.Length);

                                if (!parameterChecking(tempBuffer, "SpeedAndHeading"))
                                {
                                    System.Windows.Forms.MessageBox.Show("Configuration file\nhas invalid parameters",
                                                                          "Error",
                                                                          System.Windows.Forms.MessageBoxButtons.OK,
                                                                          System.Windows.Forms.MessageBoxIcon.Error);
                                    newMessageMessBox.Hide();
                                    this.Refresh();
                                    return;
                                }

                            }

                            // Loading order: updateParams receives a clone of historyData, the
                            // form is reset and forced to tracking mode on the first tab, and only
                            // then does updateFormParametersFromDevice fill the controls for
                            // myESNVariable.
                            this.updateParams((byte[])historyData.Clone());
                            this.resetFormParameters();
                            this.trackingModeRadioButton.Checked = true;
                            this.trackingModeRadioButton_Click(this, EventArgs.Empty);
                            this.MineControl1.SelectedIndex = 0;
                            this.updateFormParametersFromDevice(myESNVariable);
                            // The range warning appears only when modeOfOperation, as read after
                            // the form update, is Reduced or Theft.
                            if (IsOldParameter)
                            {
                                if (modeOfOperation == Mode_Of_Operation.Reduced || modeOfOperation == Mode_Of_Operation.Theft)
                                {
                                    System.Windows.Forms.MessageBox.Show("Change of Location Range of < 100 meters is no longer valid.\nMinimum of 100 meters has been loaded into Program only and not saved to Configuration Profile.",
                                                                          "Error",
                                                                          System.Windows.Forms.MessageBoxButtons.OK,
                                                                          System.Windows.Forms.MessageBoxIcon.Error);
                                }
                            }
                            if (IsOldParameter1)
                            {
                                System.Windows.Forms.MessageBox.Show("Motion Distance of < 100 meters is no longer valid.\nMinimum of 100 meters has been loaded into Program only and not saved to Configuration Profile.",
                                                                      "Error",
                                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                                      System.Windows.Forms.MessageBoxIcon.Error);
                            }
                            newMessageMessBox.Hide();
                            this.Refresh();
                            IsOldParameter = false;
                            IsOldParameter1 = false;

                        }
                    }
                    catch (Exception)
                    {
                        System.Windows.Forms.MessageBox.Show(
                            "Either your history file is corrupted or you are running an older version of the history file. Please refer to the User Manual for further information." ,
                            "Error",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Error);

                    }
                }
            }
            }
            loadOrReset = old;
        }

        /// <summary>
        /// Keeps outsideCOLAtRestIntervalPanel enabled in step with the checkbox. When the panel
        /// ends up disabled, the three interval controls are reset with
        /// intervalOutsideCOLAtRest_NUD detached, so the reset does not run that handler; it is
        /// re-attached afterwards.
        /// </summary>
        private void outsideCOLAtRestIntervalCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            outsideCOLAtRestIntervalPanel.Enabled = outsideCOLAtRestIntervalCheckBox.Checked;
            if (!outsideCOLAtRestIntervalPanel.Enabled)
            {
                this.intervalOutsideCOLAtRestDaysNUD.ValueChanged -= new System.EventHandler(this.intervalOutsideCOLAtRest_NUD);
                this.intervalOutsideCOLAtRestHoursNUD.ValueChanged -= new System.EventHandler(this.intervalOutsideCOLAtRest_NUD);
                this.intervalOutsideCOLAtRestMinsNUD.ValueChanged -= new System.EventHandler(this.intervalOutsideCOLAtRest_NUD);
                // The reset values are 0d 1h 0m when the box reads checked, and 1d 0h 0m
                // otherwise.
                if (outsideCOLAtRestIntervalCheckBox.Checked)
                {
                    intervalOutsideCOLAtRestDaysNUD.Value = 0;
                    intervalOutsideCOLAtRestHoursNUD.Value = 1;
                    intervalOutsideCOLAtRestMinsNUD.Value = 00;
                }
                else
                {
                    intervalOutsideCOLAtRestDaysNUD.Value = 1;
                    intervalOutsideCOLAtRestHoursNUD.Value = 00;
                    intervalOutsideCOLAtRestMinsNUD.Value = 00;
                }
                this.intervalOutsideCOLAtRestDaysNUD.ValueChanged += new System.EventHandler(this.intervalOutsideCOLAtRest_NUD);
                this.intervalOutsideCOLAtRestHoursNUD.ValueChanged += new System.EventHandler(this.intervalOutsideCOLAtRest_NUD);
                this.intervalOutsideCOLAtRestMinsNUD.ValueChanged += new System.EventHandler(this.intervalOutsideCOLAtRest_NUD);
            }
        }

        /// <summary>
        /// Opens a product specification web page with the system's default handler.
        /// </summary>
        private void productSpecificationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.vendor.example/en-us/products/asset-management/smartonec");
        }

        /// <summary>
        /// Opens a second product specification page the same way.
        /// </summary>
        private void productSpecificationSolarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.vendor.example/en-us/products/asset-management/smartonesolar");
        }

        /// <summary>
        /// Checks the chosen options against every unit in firmwareESNListView, prepares the serial
        /// or Bluetooth path and then sends the configuration. A failed check shows a message and
        /// returns before talkToDeviceEnable runs, so nothing is sent. With an empty list, no check
        /// runs at all.
        /// </summary>
        private void programButton_Click(object sender, EventArgs e)
        {
            // Once one unit fails isSmartOneSolar, this stays true for the rest of the loop, so
            // every later unit also gets the feature test below.
            bool cmBooNotSmartOneSolar = false;
            bool cmBooSmartOneC;
            foreach (ListViewItem smeItem in firmwareESNListView.Items)
            {
                cmBooSmartOneC = isSmartOneC(System.Convert.ToUInt32(smeItem.Text));
                if (!isSmartOneSolar(System.Convert.ToUInt32(smeItem.Text)))
                {
                    cmBooNotSmartOneSolar = true;
                }
                if (cmBooNotSmartOneSolar)
                {
                    // Any one of these six options blocks programming once a unit failing
                    // isSmartOneSolar has been seen.
                    if (speedAndHeadingCheckbox.Checked ||
                        wettedContactRadioButtonInput1.Checked ||
                        wettedContactRadioButtonInput2.Checked ||
                        powerOnOffCheckbox.Checked ||
                        checkBoxBeaconingEnabled.Checked ||
                        checkboxAirFinder.Checked)
                    {
                        System.Windows.Forms.MessageBox.Show("You have selected a SmartOne Solar only feature. Please disconnect all Non-SmartOne Solar devices and try again.",
                                                              "Error",
                                                              System.Windows.Forms.MessageBoxButtons.OK,
                                                              System.Windows.Forms.MessageBoxIcon.Error);
                        return;
                    }
                }

                if (!cmBooSmartOneC && checkBoxContinousGPSMode.Checked)
                {
                    System.Windows.Forms.MessageBox.Show("You have selected a SmartOneC only feature. Please disconnect all Non-SmartOne C devices and try again.",
                                                           "Error",
                                                           System.Windows.Forms.MessageBoxButtons.OK,
                                                           System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }

                // Continuous GPS on a unit passing isSmartOneC needs isAuthenticatedForGPS, but
                // only while groupBox3 is visible.
                if (cmBooSmartOneC && checkBoxContinousGPSMode.Checked && !isAuthenticatedForGPS && groupBox3.Visible)
                {
                    System.Windows.Forms.MessageBox.Show("Continuous GPS is turned On Please enter activation code to activate/deactive and try again.",
                                                           "Error",
                                                           System.Windows.Forms.MessageBoxButtons.OK,
                                                           System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }

                // SubItems[1] is parsed as a firmware number, and values below 1814 block
                // continuous GPS: 1800 fails, 1814 passes.
                if (cmBooSmartOneC && checkBoxContinousGPSMode.Checked && isAuthenticatedForGPS && System.Convert.ToUInt32(smeItem.SubItems[1].Text) < 1814)
                {
                    System.Windows.Forms.MessageBox.Show("SmartOne C firmware version is incompatible with Continuous GPS mode.",
                                                           "Error",
                                                           System.Windows.Forms.MessageBoxButtons.OK,
                                                           System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }


                // This test depends only on form state, so it gives the same answer for every
                // unit. Because it sits inside the loop, it is skipped when the list is empty.
                if (trackingModeRadioButton.Checked &&
                    timesOfDayMessageRadioButton.Checked &&
                    timeIntervalListBox.Items.Count == 0)
                {
                    using (myMessageBox mess = new myMessageBox("Please Add a Time of Day or Select Interval Messaging!\n", "Info", true)) { mess.ShowDialog(); return; }
                }
            }
            // After one serial programming run the list has to be rebuilt. With exactly one unit,
            // the list is cleared, the header reset to "ESN - (0)" and queryESN(false) run again.
            // With several units, the user is asked to refresh and nothing is sent.
            if (ProgOnceAlready && serialPortRadioButton.Checked) // For re-programming
            {
                if (firmwareESNListView.Items.Count == 1)
                {
                    firmwareESNListView.Items.Clear();
                    ESNColumnHeader.Text = "ESN - (" + 0.ToString() + ")";
                    firmwareESNListView.Refresh();
                    queryESN(false);
                    ProgOnceAlready = false;
                }
                else
                {
                    using (myMessageBox mess = new myMessageBox("Please Refresh ESNs\n", "Info", true)) { mess.ShowDialog(); }
                    return;
                }
            }
            talkToDeviceEnable(false);
            if (serialPortRadioButton.Checked)
            {
                // The serial path restarts the timer at 500 ms with counter at 0. It also sets
                // ProgOnceAlready, so the next click goes through the re-query above.
                counter = 0;
                TalteviaTimer.Stop();
                TalteviaTimer.Interval = 500;
                TalteviaTimer.Start();
                ProgOnceAlready = true;
            }
            else
            {
                // The Bluetooth path enables the device menu items instead of starting the timer.
                readConfigurationFromDeviceToolStripMenuItem.Enabled = true;
                deviceTestingToolStripMenuItem.Enabled = true;
                loadStatisticalInformationToolStripMenuItem.Enabled = true;
                testVibrationSensorSensitivityToolStripMenuItem.Enabled = true;
                test2ToolStripMenuItem.Enabled = true;
            }
            abortSearchButton.Visible = false;
            refreshESNButton.Visible = true;

            // speedAndHeadingStatus is only lowered here, never raised, and it is set before
            // sendConfigurationParameters runs.
            if (!speedAndHeadingCheckbox.Checked)
            {
                speedAndHeadingStatus = Speed_And_Heading.WithoutSpeedAndHeading;
            }




            // Send configuration parameters after updating the tool UI
            sendConfigurationParameters();
            // The programming dialog is shown only after the send call has returned.
            showProgrammingDialog();


        }



        /// <summary>
        /// Each click flips IsToolTipActive between true and false.
        /// </summary>
        private void questionMarkButton_Click(object sender, EventArgs e)
        {
            if (!IsToolTipActive.Get())
            {
                IsToolTipActive.Set(true);
            }
            else
            {
                IsToolTipActive.Set(false);
            }
        }
        /// <summary>
        /// Reads a unit's full configuration into the form. It picks the unit the same way as the
        /// statistics handler, shows a wait box and resets the form to defaults. On the serial path
        /// it then sends up to six queries in order, each feeding a set...Ui method, and ends with
        /// updateFormParametersFromDevice. loadOrReset stays true and readyToShowError false
        /// throughout, and both are restored before each return.
        /// </summary>
        private void readConfigurationFromDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            byte[] queryOperationalConfigMessage = { 0xAA, 0x05, 0x43, 0x46, 0xB4 };
            byte[] queryMotionCOLParametersMessage = { 0xAA, 0x05, 0x46, 0xEB, 0xE3 };
            byte[] queryAccCntParametersMessage = { 0xAA, 0x05, 0x48, 0x95, 0x0A };
            byte[] queryAccelerometerSensitivity = { 0xAA, 0x05, 0x24, 0xff, 0xa3 };
            byte[] querySpeedAndHeadingConfig = { 0xAA, 0x05, 0xCF, 0x22, 0xFA };
            // The last two bytes start at 0 and are filled with a checksum before this message is
            // sent, below.
            byte[] queryPowerOnOffConfig = { 0xAA, 0x05, 0xCD, 0x000, 0x000 };


            this.Refresh();

            System.Threading.Thread.Sleep(100);

            String cmComPort = string.Empty;
            ListViewItem cmListViewItem = new ListViewItem();
            uint cmESN = 0;
            // tempLoadOrReset saves the caller's value so that each exit can put it back.
            bool tempLoadOrReset = loadOrReset;
            loadOrReset = true;
            readyToShowError = false;
            if (firmwareESNListView.Items.Count == 0)
            {
                loadOrReset = tempLoadOrReset;
                readyToShowError = true;
                using (myMessageBox mess = new myMessageBox("Please Refresh ESNs\n", "Info", true)) { mess.ShowDialog(); return; }
            }
            else if (firmwareESNListView.Items.Count == 1)
            {
                cmListViewItem = firmwareESNListView.Items[0];

            }
            else
            {
                if (firmwareESNListView.SelectedItems.Count == 0)
                {
                    loadOrReset = tempLoadOrReset;
                    readyToShowError = true;
                    using (myMessageBox mess = new myMessageBox("Please Select an ESN\nbefore continuing!!!", "Info", true)) { mess.ShowDialog(); return; }
                }

                foreach (ListViewItem lvi in firmwareESNListView.Items)
                {
                    if (lvi.Selected)
                    {
                        cmListViewItem = lvi;
                        // myESNVariable is assigned only in this branch for several units. With a
                        // single unit, the field keeps whatever value it already had.
                        cmESN = Convert.ToUInt32(cmListViewItem.SubItems[0].Text);
                        myESNVariable = cmESN;

                        break;

                    }
                }

            }
            cmComPort = cmListViewItem.SubItems[2].Text;
            cmListViewItem.Selected = false;

            msgBox = displayMessageToHide("Unit attempting to retrieve SMARTONE Configuration.\nPlease wait until communication is completed.", "Connecting...", CENTERJ);
            System.Threading.Thread.Sleep(100);

            // Show is marshalled through msgBox.Invoke from a separate thread instead of being
            // called directly. That thread is never joined.
            var t = new System.Threading.Thread(() =>
            {

                msgBox.Invoke((Action)(() =>
                {
                    msgBox.Show();
                }));
            });

            t.Start();

            // Both transport radio buttons are disabled for the duration of the read and
            // re-enabled at the end.
            setConnectByBluetoothRadioButton(false);
            setConnectBySerialRadioButton(false);

            // The form is reset to defaults and tracking mode before reading. A failed read
            // therefore leaves the defaults plus whatever blocks were applied before the failure.
            resetFormParameters();
            this.trackingModeRadioButton.Checked = true;
            this.trackingModeRadioButton_Click(this, EventArgs.Empty);
            this.MineControl1.SelectedIndex = 0;

            int checksumOpConfig;
            if (serialPortRadioButton.Checked)
            {
                programButton.Enabled = false;
                try
                {
                    // Each query goes through runSerialCommand with the same 4 and 2000 arguments.
                    // A null reply, or one whose first byte is 0, counts as a failure and throws,
                    // which skips every later query and the final form update.
                    if (isEsnStillConnected((int)myESNVariable, cmComPort))
                    {
                        logWrite.generalLogWriting("ESN: " + myESNVariable + " is still connected to: " + cmComPort);
                        // Read Op Config
                        RXBuffer = SMARTONEB.Serial.SerialUtil.runSerialCommand(queryOperationalConfigMessage, cmComPort,
                            4,
                            2000,
                            "Reading Op Configuration.", false);
                        if (RXBuffer == null || RXBuffer[0] == 0)
                        {
                            throw new Exception("Failed to run QueryOpConfig Command to capture the Operational Config.");
                        }
                        this.setOperationalConfigUi(RXBuffer);
                        logWrite.generalLogWriting("UI is now set with the Operational Parameters. ");

                        // Read Motion Col Parameters
                        RXBuffer = SMARTONEB.Serial.SerialUtil.runSerialCommand(queryMotionCOLParametersMessage, cmComPort,
                            4,
                            2000,
                            "Reading Motion Col Parameters.", false);
                        if (RXBuffer == null || RXBuffer[0] == 0)
                        {
                            throw new Exception("Failed to run queryMotionCOLParametersMessage Command to capture the Motion Col Parameters.");
                        }
                        this.setMotionConfigUi(RXBuffer);
                        logWrite.generalLogWriting("UI is now set with the Motion Parameters. ");

                        // Read Acc Cnt Parameter
                        RXBuffer = SMARTONEB.Serial.SerialUtil.runSerialCommand(queryAccCntParametersMessage, cmComPort,
                            4,
                            2000,
                            "Reading Acc Cnt Parameter.", false);
                        if (RXBuffer == null || RXBuffer[0] == 0)
                        {
                            throw new Exception("Failed to run queryAccCntParametersMessage Command to capture the Acc Cnt Parameters.");
                        }
                        this.setAccCntParameterUi(RXBuffer);
                        logWrite.generalLogWriting("UI is now set with the Acc Cnt Parameters.");

                        // Read Acelerometer Sensitivity Parameters
                        RXBuffer = SMARTONEB.Serial.SerialUtil.runSerialCommand(queryAccelerometerSensitivity, cmComPort,
                            4,
                            2000,
                            "Reading Acelerometer Sensitivity Parameters.", false);
                        if (RXBuffer == null || RXBuffer[0] == 0)
                        {
                            throw new Exception("Failed to run queryAccelerometerSensitivity Command to capture the Acelerometer Sensitivity Parameters.");
                        }
                        this.setAccSensitivityUi(RXBuffer);
                        logWrite.generalLogWriting("UI is now set with the Acc Sensitivity Parameters.");

                        // Read Speed and Heading Parameters
                        if (isSmartOneSolar(Convert.ToUInt32(myESNVariable)))
                        {
                            RXBuffer = SMARTONEB.Serial.SerialUtil.runSerialCommand(querySpeedAndHeadingConfig, cmComPort,
                              4,
                              2000,
                            "Reading Speed and Heading Parameters.", false);
                            if (RXBuffer == null || RXBuffer[0] == 0)
                            {
                                throw new Exception("Failed to run querySpeedAndHeadingConfig Command to capture the Speed and Heading Parameters.");
                            }

                            smartOneSolarSpeedAndHeadingParameter.Enabled = RXBuffer[3];
                            logWrite.generalLogWriting("UI is now set with the Speed and Heading Parameters: " + smartOneSolarSpeedAndHeadingParameter.Enabled);

                            // GetChecksum over bytes 0–2 gives a value that is split low byte
                            // first into bytes 3 and 4. A checksum of 0x1234, for example, stores
                            // 0x34 and then 0x12.
                            checksumOpConfig = Program.GetChecksum(queryPowerOnOffConfig, 0, 3);
                            queryPowerOnOffConfig[3] = Convert.ToByte((checksumOpConfig & 0xFF));
                            queryPowerOnOffConfig[4] = Convert.ToByte(((checksumOpConfig >> 0x08) & 0xFF));
                            RXBuffer = SMARTONEB.Serial.SerialUtil.runSerialCommand(queryPowerOnOffConfig, cmComPort,
                             4,
                             2000,
                            "Reading PowerOnOff Config.", false);
                            if (RXBuffer == null || RXBuffer[0] == 0)
                            {
                                throw new Exception("Failed to run queryPowerOnOffConfig Command to capture the Power On Off Parameters.");
                            }
                            smartOneSolarPowerOnOffParameter.Enabled = RXBuffer[3];
                        }

                        // A second reset clears the form again before
                        // updateFormParametersFromDevice fills it for myESNVariable.
                        this.resetFormParameters();
                        this.trackingModeRadioButton.Checked = true;
                        this.trackingModeRadioButton_Click(this, EventArgs.Empty);
                        this.MineControl1.SelectedIndex = 0;
                        this.updateFormParametersFromDevice(myESNVariable);
                    }
                    else
                    {
                        throw new Exception("ESN is no longer connected. Please connect the SmartOne and try again.");
                    }
                }
                catch (Exception exc)
                {
                    // Failed queries, a lost connection and any other exception all end here as
                    // Error 5338. The program button is re-enabled in every case.
                    this.displayMessage(exc.Message, "Error 5338");
                    exc = null;
                }
                programButton.Enabled = true;

                // The shared receive buffer starts clear again after use (a failed read left it
                // null), so stale bytes are not read later.
                RXBuffer = new byte[50];
                // The wait box is hidden the same way it was shown, through Invoke from another
                // thread.
                var t2 = new System.Threading.Thread(() =>
                {
                    msgBox.Invoke((Action)(() =>
                    {
                        msgBox.Hide();
                    }));
                });
                t2.Start();
            }
            else if (bluetoothRadioButton.Checked)
            {
                programButton.Enabled = false;
                // The Bluetooth path subscribes, requests the configuration and unsubscribes as
                // soon as getDeviceConfiguration returns. No set...Ui method is called here.
                subscribeBluetoothEvent();
                bluetoothCommand.getDeviceConfiguration(System.Convert.ToInt32(cmListViewItem.SubItems[0].Text));
                unsubscribeBluetoothEvent();
                var t2 = new System.Threading.Thread(() =>
                {
                    msgBox.Invoke((Action)(() =>
                    {
                        msgBox.Hide();
                    }));
                });
                t2.Start();
            }
            // Runs for both paths: the transports are unlocked, and loadOrReset and
            // readyToShowError are restored.
            setConnectByBluetoothRadioButton(true);
            setConnectBySerialRadioButton(true);
            newMessageMessBox.Hide();
            this.Refresh();
            loadOrReset = tempLoadOrReset;
            readyToShowError = true;
        }

        /// <summary>
        /// Checks the accelerometer block of a reply and stores four of its bytes. The RXBuffer
        /// parameter hides the field of the same name. The 36 bytes from offset 3 go to
        /// parameterChecking. On failure, the wait box is hidden, an error is shown and the method
        /// returns without changing smartOneCAccelerometerParameters; the caller then carries on
        /// with its next query.
        /// </summary>
        private void setAccSensitivityUi(byte[] RXBuffer)
        {
            byte[] tempBuffer = new byte[36];
            Array.ConstrainedCopy(fileReadBuffer, 1, tempBuffer, 0, tempBuffer.Length);

            Array.Clear(tempBuffer, 0, tempBuffer.Length);
            // Needs a reply of at least 39 bytes. A shorter one makes ConstrainedCopy throw into
            // the caller's catch.
            Array.ConstrainedCopy(RXBuffer, 3, tempBuffer, 0, tempBuffer.Length);

            if (!parameterChecking(tempBuffer, "Accelerometer"))
            {
                hideMessageBox(msgBox);
                System.Windows.Forms.MessageBox.Show("Configuration file\nhas invalid parameters",
                                                      "Error",
                                                      System.Windows.Forms.MessageBoxButtons.OK,
                                                      System.Windows.Forms.MessageBoxIcon.Error);
                newMessageMessBox.Hide();
                this.Refresh();
                return;
            }
            // Offsets 3–6 are the first four bytes that were just checked, stored as the one-axis
            // integer and decimal parts and then the two-axes integer and decimal parts.
            smartOneCAccelerometerParameters.OneAxisInt = RXBuffer[3];
            smartOneCAccelerometerParameters.OneAxisDec = RXBuffer[4];
            smartOneCAccelerometerParameters.TwoAxesInt = RXBuffer[5];
            smartOneCAccelerometerParameters.TwoAxesDec = RXBuffer[6];
        }
    }

}
