/*
 * Event handlers for the configuration form switch between tracking, with-motion and
 * without-motion reporting. They keep the vibration message checkboxes consistent with Time of Day
 * accumulation, open the vibration, accelerometer and summary dialogs, and probe serial ports for
 * units that answer the ESN query. The mode handlers raise loadOrReset while they reset pages and
 * restore it afterwards. The two motion-reporting handlers test modeOfOperation before acting and
 * then set it, so a second call with the same button checked changes no pages. The myGemForm
 * motion fields get defaults from the with-motion handler and are replaced by whatever the two
 * settings dialogs return. requeryESN narrows the port list through WMI, probes each port once,
 * probes failed ports again esnRetry times, records failures in the shared sCOMSError object, and
 * tests _shouldStop between steps.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;
using System.Management;
using System.Media;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using SMARTONEB.Serial;

namespace SMARTONEB
{
    /// <summary>
    /// Description of GeminiConfigToolForm.
    /// </summary>
    public partial class geminiConfigToolForm : Form
    {

        #region Tracking Mode Radio Button Click Event Handler

        /// <summary>
        /// Tracking Mode Radio Button Event Handler
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// </summary>
        void trackingModeRadioButton_Click(object sender, EventArgs e)
        {
            // The caller's loadOrReset is kept and loadOrReset is forced true for the whole
            // handler, so handlers that test it, such as the vibration checkbox handlers, skip
            // their info messages while the reset below runs.
            bool tempLoadOrReset = loadOrReset;
            loadOrReset = true;

            // Nothing is reset unless tracking is checked and the mode is neither Standard nor
            // StandardWO; the Time of Day settings after this block are applied in every case.
            if (trackingModeRadioButton.Checked == true && modeOfOperation != Mode_Of_Operation.StandardWO && modeOfOperation != Mode_Of_Operation.Standard)
            {
                // When leaving Theft or Reduced mode, the motion panel, the speed-and-heading box
                // and the motion interval group are made visible and switchTab is called before
                // resetFormParameters runs.
                if (modeOfOperation == Mode_Of_Operation.Theft || modeOfOperation == Mode_Of_Operation.Reduced)
                {
                    motionModePanel.Visible = true;
                    speedAndHeadingCheckbox.Visible = true;
                    groupBox2.Visible = true; // Motion Reporting interval in Option tab
                    switchTab(this.locationMessagesTabPage, this.insideSquareTabPage);
                }

                // After resetFormParameters, both motion-reporting handlers are called directly.
                // Each changes the form only if its own radio button is checked and the mode is
                // not already its own, so only the selected reporting style is applied.
                resetFormParameters();
                wMotionReportingRadioButton_Click(this, EventArgs.Empty);
                woMotionReportingRadioButton_Click(this, EventArgs.Empty);
            }

            // Time of Day accumulation ends up checked and visible whichever branch ran;
            // UpdateFromDevice is true only while the box is being set.
            this.UpdateFromDevice = true;
            this.TimeOfDay_CB.Checked = true;
            this.TimeOfDay_CB.Visible = true;
            this.UpdateFromDevice = false;
            // Clearing gps_error_shown_once after a mode change lets that flag start over; both
            // motion-reporting handlers clear it as well.
            gps_error_shown_once = false;

            // Restoring the saved value matters when this handler runs inside an outer load or
            // reset, which must still see loadOrReset as true afterwards.
            loadOrReset = tempLoadOrReset;
        }
        #endregion



        #region Vibration Radio Button Event Handler

        /// <summary>
        /// Turns both vibration radio buttons in bold.
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// </summary>
        void vibBothRadioButton_Click(object sender, EventArgs e)
        {
            // A Font can't be changed in place, so a new Font is built from each button's current
            // one with Bold added to its existing style; vibEntersExitsRadioButton_Click undoes
            // this with Regular.
            this.vibEntersRadioButton.Font = new System.Drawing.Font(this.vibEntersRadioButton.Font, this.vibEntersRadioButton.Font.Style | FontStyle.Bold);
            this.vibExitsRadioButton.Font = new System.Drawing.Font(this.vibExitsRadioButton.Font, this.vibExitsRadioButton.Font.Style | FontStyle.Bold);
        }
        #endregion


        #region Vibration Change State Checkbox Event Handler

        /// <summary>
        /// Enables change of vibration status.
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// </summary>
        void vibChangeState_EnabledCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Time of Day accumulation can't be combined with state change messages, so while it
            // is checked this box is forced back to unchecked and the handler stops there.
            if (TimeOfDay_CB.Checked)
            {
                // The message appears only for a user action, not while a load or reset holds
                // loadOrReset true.
                if (loadOrReset == false)
                    this.displayMessage("Accumulate Time of Day Messages cannot be combined with\nUndesired State Message or State Change Message!", "Info");
                // The handler is detached while the box is unchecked and then reattached, so the
                // programmatic change does not run this handler a second time.
                vibChangeState_EnabledCheckBox.CheckedChanged -= new System.EventHandler(vibChangeState_EnabledCheckBox_CheckedChanged);
                vibChangeState_EnabledCheckBox.Checked = false;
                vibChangeState_EnabledCheckBox.CheckedChanged += new System.EventHandler(vibChangeState_EnabledCheckBox_CheckedChanged);
                return;
            }

            // Unchecked: the choice falls back to Both, shown in bold, the choice is locked, and
            // the vibration interval checkbox becomes available again.
            if (vibChangeState_EnabledCheckBox.Checked == false)
            {
                vibBothRadioButton_Click(this, EventArgs.Empty);
                vibBothRadioButton.Checked = true;
                vibPanel.Enabled = false;
                vibInterval_EnabledCheckBox.Enabled = true;
            }
            else
            {
                // Checked: the Enters/Exits/Both choice opens while the interval checkbox and the
                // shared input interval panel are disabled, so vibration state change and interval
                // messages can't both be on.
                vibPanel.Enabled = true;
                vibInterval_EnabledCheckBox.Enabled = false;
                InputIntervalWhilePanel.Enabled = false;
            }
        }

        /// <summary>
        /// Disables both vibration radio buttons from bold.
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// </summary>
        void vibEntersExitsRadioButton_Click(object sender, EventArgs e)
        {
            // Both buttons get a Regular font built from their current one, which clears the bold
            // applied when Both is chosen.
            this.vibEntersRadioButton.Font = new System.Drawing.Font(this.vibEntersRadioButton.Font, FontStyle.Regular);
            this.vibExitsRadioButton.Font = new System.Drawing.Font(this.vibExitsRadioButton.Font, FontStyle.Regular);
        }
        #endregion


        #region Vibration Send Message Checkbox Event Handler

        /// <summary>
        /// Disables vibration send message.
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// </summary>
        void vibSendMessage_EnabledCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // As the detach and reattach below show, this handler is attached to
            // vibInterval_EnabledCheckBox; like the state change handler, it won't let its box
            // stay checked while Time of Day accumulation is checked.
            if (TimeOfDay_CB.Checked)
            {
                logWrite.generalLogWriting("timeofday_cb.checked");
                if (loadOrReset == false)
                    this.displayMessage("Accumulate Time of Day Messages cannot be combined with\nUndesired State Message or State Change Message!", "Info");
                // Detaching around the uncheck keeps this handler from running again for its own
                // change.
                vibInterval_EnabledCheckBox.CheckedChanged -= new System.EventHandler(vibSendMessage_EnabledCheckBox_CheckedChanged);
                vibInterval_EnabledCheckBox.Checked = false;
                vibInterval_EnabledCheckBox.CheckedChanged += new System.EventHandler(vibSendMessage_EnabledCheckBox_CheckedChanged);
                return;
            }

            // Unchecked: the interval choice falls back to the SOV button, its panel is disabled,
            // and the state change box is offered again.
            if (vibInterval_EnabledCheckBox.Checked == false)
            {
                vibIntervalSOVRadioButton.Checked = true;
                vibSendMessagePanel.Enabled = false;

                // InputIntervalWhilePanel is shared with the two input interval checkboxes, so it
                // is disabled only when neither of them is checked; otherwise it stays enabled for
                // them.
                if (input1Interval_EnabledCheckBox.Checked == false && input2Interval_EnabledCheckBox.Checked == false)
                    InputIntervalWhilePanel.Enabled = false;

                vibChangeState_EnabledCheckBox.Enabled = true;
            }
            else
            {
                // Checked: the interval panel and the shared input panel open and the state change
                // box is locked, the mirror of the rule in
                // vibChangeState_EnabledCheckBox_CheckedChanged.
                vibSendMessagePanel.Enabled = true;
                InputIntervalWhilePanel.Enabled = true;
                vibChangeState_EnabledCheckBox.Enabled = false;
            }
        }
        #endregion

        #region Vibration Form Button Event Handler

        /// <summary>
        /// Launches the vibration form.
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// </summary>
        void vibrationFormButton_Click(object sender, EventArgs e)
        {
            // The dialog starts from the current three vibration values and is disposed by the
            // using block; any result other than Cancel copies all three back, even if none
            // changed.
            using (vibrationSettingsForm vibrationSettingsForm = new vibrationSettingsForm(myGemFormVibSensorMotion, myGemFormLackingVibMotion, myGemFormVibMotion))
            {
                if (vibrationSettingsForm.ShowDialog() != DialogResult.Cancel)
                {
                    myGemFormVibSensorMotion = vibrationSettingsForm.vibrationSensorMotion;
                    myGemFormLackingVibMotion = vibrationSettingsForm.stateOfLackingVibrationMotion;
                    myGemFormVibMotion = vibrationSettingsForm.stateOfVibrationMotion;

                }
            }
        }
        #endregion

        #region Accelerometer Form Button Event Handler

        /// <summary>
        /// Launches the accelerometer form.
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// </summary>
        void accelerometerFormButton_Click(object sender, EventArgs e)
        {

            // The dialog receives the SMARTONE B and C flags and every current motion setting,
            // including the whole and tenths parts of both axis thresholds.
            using (accelerometerSettingsForm accelerometerSettingsForm = new accelerometerSettingsForm(_areAnySmartOneB, _areAnySmartOneC,
                                            myGemFormVibSensorMotion, myGemFormS1CMotion, myGemFormOneAxisInt, myGemFormOneAxisDec, myGemFormTwoAxesInt, myGemFormTwoAxesDec,
                                            myGemFormLackingVibMotion, myGemFormVibMotion))
            {
                if (accelerometerSettingsForm.ShowDialog() != DialogResult.Cancel)
                {
                    myGemFormVibSensorMotion = accelerometerSettingsForm.vibrationSensorMotion;
                    // These two motion values are logged only when engrVersion is set, while the
                    // axis values below are logged every time.
                    if (engrVersion)
                    {
                        logWrite.generalLogWriting("myGemFormVibSensorMotion " + myGemFormVibSensorMotion);
                    }
                    myGemFormS1CMotion = accelerometerSettingsForm.smartOneCSensorMotion;
                    if (engrVersion)
                    {
                        logWrite.generalLogWriting("myGemFormS1CMotion " + myGemFormS1CMotion);
                    }

                    // Each axis setting is kept whole and also split into a whole part and a
                    // tenths part: 2.8 gives 2 and (2.8 - 2) * 10 = 8. The tenths part is not
                    // truncated, so 2.85 would give 8.5.
                    myGemFormOneAxis = accelerometerSettingsForm.oneAxisSetting;
                    myGemFormOneAxisInt = Math.Truncate(accelerometerSettingsForm.oneAxisSetting);
                    myGemFormOneAxisDec = (accelerometerSettingsForm.oneAxisSetting - myGemFormOneAxisInt) * 10;
                    myGemFormTwoAxes = accelerometerSettingsForm.twoAxesSetting;
                    logWrite.generalLogWriting(myGemFormOneAxis + "|" + myGemFormTwoAxes);
                    // The two-axes setting is split the same way: 2 gives 2 and 0.
                    myGemFormTwoAxesInt = Math.Truncate(accelerometerSettingsForm.twoAxesSetting);
                    myGemFormTwoAxesDec = (accelerometerSettingsForm.twoAxesSetting - myGemFormTwoAxesInt) * 10;

                    myGemFormLackingVibMotion = accelerometerSettingsForm.stateOfLackingVibrationMotion;
                    myGemFormVibMotion = accelerometerSettingsForm.stateOfVibrationMotion;
                }
            }
        }
        #endregion







        #region Function to Clear List View.
        public void clearListView()
        {
            // The null test allows a call before the list view exists; once the list is emptied
            // there is nothing to program, so the Program button is disabled as well.
            if (firmwareESNListView != null)
            {
                firmwareESNListView.Items.Clear();
                programButton.Enabled = false;
            }
        }
        #endregion



        #region View Settings Summary - Config Summary Button Event Handler
        /// <summary>
        /// Config Summary Button Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void viewConfigSummaryButton_Click(object sender, EventArgs e)
        {

            // The four retrieve calls fill the parameter collections passed to the summary
            // dialog's constructor, so they must run before it is built.
            retrieveOperationalConfigParameters();
            retrieveMotionCOLConfigParameters();
            retrieveAccumCountConfigParameters();
            retrieveAccelerometerConfigParameters();

            using (displayParametersForm displayConfigSummary = new displayParametersForm(geminiOperationalConfigParameters, GMT_TimesArray,
                                                                                         geminiMotionCOLParameters, smartOneCMotionCOLParameters,
                                                                                         geminiAccumCountParameters, smartOneCAccelerometerParameters,
                                                                                         speedAndHeadingCheckbox.Checked, wettedContactRadioButtonInput1.Checked, wettedContactRadioButtonInput2.Checked,
                                                                                         powerOnOffCheckbox.Checked,
                                                                                         checkBoxBeaconingEnabled.Checked, checkboxAirFinder.Checked,
                                                                                         isAuthenticated, checkBoxContinousGPSMode.Checked,
                                                                                         isAuthenticatedForGPS))
            {
                // The summary is shown modally and nothing is read back from it; afterwards focus
                // goes to daysNUD.
                displayConfigSummary.ShowDialog();
            }
            daysNUD.Select();
        }
        #endregion


        #region Connect by Serial Cable - Program Button Event Handler
        /// <summary>
        /// Clears the list of units to be programmed and resets the ESN column header.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void connectBySerialButton_Click(object sender, EventArgs e)
        {
            // With the items cleared, the header count is reset to match, giving "ESN - (0)", and
            // Refresh repaints the list at once.
            firmwareESNListView.Items.Clear();
            ESNColumnHeader.Text = "ESN - (" + 0.ToString() + ")";
            firmwareESNListView.Refresh();
        }
        #endregion


        #region Connect by Bluetooth Button Event Handler
        /// <summary>
        /// Resets the ESN column header of the list of units to be programmed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void connectByBluetoothButton_Click(object sender, EventArgs e)
        {
           // Only the header is reset here; unlike the serial button handler, this one leaves the
           // existing items in the list.
           ESNColumnHeader.Text = "ESN - (" + 0.ToString() + ")";
           firmwareESNListView.Refresh();
        }
        #endregion


        #region With Motion Reporting Button Event Handler
        /// <summary>
        /// With Motion Reporting Button Event Handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void wMotionReportingRadioButton_Click(object sender, EventArgs e)
        {
            // loadOrReset is saved, forced true and restored, the same pattern as in the tracking
            // handler.
            bool tempLoadOrReset = loadOrReset;
            loadOrReset = true;
            // The handler acts only when this button is checked and the mode is not already
            // StandardW, so a repeated call leaves the pages as they are.
            if (wMotionReportingRadioButton.Checked == true && modeOfOperation != Mode_Of_Operation.StandardW)
            {
                resetInputPage();
                resetOptionsPage();
                // Coming from StandardWO, the motion settings tab is put back just before the
                // location messages tab. Only the accumulate count control is tested for its
                // vibration sub-tab, but all three sub-tabs are inserted at index 2, and the
                // without-motion handler removes all three together, which keeps the controls in
                // step.
                if (modeOfOperation == Mode_Of_Operation.StandardWO && !this.MineControl1.TabPages.Contains(this.motionSettingsTabPage))
                {
                    this.MineControl1.TabPages.Insert(MineControl1.TabPages.IndexOf(locationMessagesTabPage), motionSettingsTabPage);

                    if (!this.accumulateCountMessageTabControl.TabPages.Contains(this.accumulateCountMessageVibTabPage))
                    {
                        this.inputStateMessageTabControl.TabPages.Insert(2, inputStateMessageVibTabPage);
                        this.inputMessageIntervalTabControl.TabPages.Insert(2, inputMessageIntervalVibTabPage);
                        this.accumulateCountMessageTabControl.TabPages.Insert(2, accumulateCountMessageVibTabPage);
                    }
                }
                // Defaults for this mode: both vibration states 5, sensor motion "12",
                // myGemFormS1CMotion "4", one axis 2.8 split into 2 and 8, two axes 2 split into 2
                // and 0, and an in-motion interval of 0 days, 0 hours, 10 minutes.
                modeOfOperation = Mode_Of_Operation.StandardW;
                this.myGemFormLackingVibMotion = 5;
                this.myGemFormVibMotion = 5;
                this.myGemFormVibSensorMotion = "12";
                this.myGemFormS1CMotion = "4";
                this.myGemFormOneAxis = 2.8m;
                this.myGemFormOneAxisInt = 2;
                this.myGemFormOneAxisDec = 8;
                this.myGemFormTwoAxes = 2;
                this.myGemFormTwoAxesInt = 2;
                this.myGemFormTwoAxesDec = 0;
                inMotionIntervalDaysNUD.Value = 0;
                inMotionIntervalHoursNUD.Value = 0;
                inMotionIntervalMinsNUD.Value = 10;
                accumIntervalLabel.Text = "Message Interval for Inputs and Vibration:";
                this.BackgroundImage = SMARTONEB.Properties.Resources.smartoneBG_AMWM;
                // The interval message button is checked first, then its handler is called
                // directly with the without-motion button as sender.
                intervalMessageRadioButton.Checked = true;
                intervalMessageRadioButton_CheckedChanged(woMotionReportingRadioButton, EventArgs.Empty);

                // The inside square tab is removed in this mode whenever it is present.
                if (this.MineControl1.TabPages.Contains(insideSquareTabPage))
                {
                    this.MineControl1.TabPages.Remove(insideSquareTabPage);
                }
            }
            loadOrReset = tempLoadOrReset;
            gps_error_shown_once = false;
        }
        #endregion
        #region Speed And Heading Non-Default Config Info Prompt
        /// <summary>
        /// Speed And Heading Non-Default Config Info Prompt
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void speedAndHeadingCheckbox_Click(object sender, EventArgs e)
        {

            // Either way a warning is shown, and then speedAndHeadingStatus is set to match the
            // box.
            if (speedAndHeadingCheckbox.Checked)
            {
                MessageBox.Show("By enabling Speed And Heading the message format will be adjusted. Please consult the user manual.", "Warning!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                speedAndHeadingStatus = Speed_And_Heading.WithSpeedAndHeading;
            }
            else
            {
                MessageBox.Show("By disabling Speed And Heading the message format will be adjusted. Please consult the user manual.", "Warning!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                speedAndHeadingStatus = Speed_And_Heading.WithoutSpeedAndHeading;

            }
        }
        #endregion
        #region Without Motion Reporting Event Handler

        /// <summary>
        /// Without Motion Reporting Button Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void woMotionReportingRadioButton_Click(object sender, EventArgs e)
        {
            // loadOrReset is saved, forced true and restored, as in the other mode handlers.
            bool tempLoadOrReset = loadOrReset;
            loadOrReset = true;
            // The handler acts only when this button is checked and the mode is not already
            // StandardWO.
            if ((woMotionReportingRadioButton.Checked == true) && (modeOfOperation != Mode_Of_Operation.StandardWO))
            {
                resetInputPage();
                resetOptionsPage();
                // The motion settings tab is removed only when leaving Standard mode; coming from
                // other modes it is left as it is.
                if (modeOfOperation == Mode_Of_Operation.Standard && this.MineControl1.TabPages.Contains(this.motionSettingsTabPage))
                {
                    this.MineControl1.TabPages.Remove(motionSettingsTabPage);
                }
                // A count of three on the accumulate count control is taken to mean the vibration
                // sub-tabs are present, and all three are removed together, matching how the
                // with-motion handler inserts them.
                if (this.accumulateCountMessageTabControl.TabPages.Count == 3)
                {
                    this.inputStateMessageTabControl.TabPages.Remove(inputStateMessageVibTabPage);
                    this.inputMessageIntervalTabControl.TabPages.Remove(inputMessageIntervalVibTabPage);
                    this.accumulateCountMessageTabControl.TabPages.Remove(accumulateCountMessageVibTabPage);
                }
                // Unlike the with-motion handler, this one does not reset the myGemForm motion
                // values, and it calls the interval message handler without first checking
                // intervalMessageRadioButton.
                modeOfOperation = Mode_Of_Operation.StandardWO;
                inMotionIntervalDaysNUD.Value = 0;
                inMotionIntervalHoursNUD.Value = 0;
                inMotionIntervalMinsNUD.Value = 10;
                accumIntervalLabel.Text = "Message Interval for both Inputs:";
                this.BackgroundImage = SMARTONEB.Properties.Resources.smartoneBG_AMWOM;
                intervalMessageRadioButton_CheckedChanged(woMotionReportingRadioButton, EventArgs.Empty);

                if (this.MineControl1.TabPages.Contains(insideSquareTabPage))
                {
                    this.MineControl1.TabPages.Remove(insideSquareTabPage);
                }
            }
            loadOrReset = tempLoadOrReset;
            gps_error_shown_once = false;
        }
        #endregion



        #region Remove Redundant COM Ports
        /// <summary>
       /// Remove the redundant com ports from the copied array by using a temporary hashset, initialized with arrayOfCOM.
        /// </summary>
        /// <param name="array"></param>
       string[] removeDuplicates(string[] array)
        {
            // The HashSet drops repeats under default string equality, which is case-sensitive, so
            // "COM3" and "com3" both stay. The output follows the set's enumeration order, which
            // HashSet does not promise to match the input, and a null array throws
            // ArgumentNullException.
            HashSet<string> set = new HashSet<string>(array);
            string[] noDuplicateArray = new string[set.Count];
            set.CopyTo(noDuplicateArray);
            return noDuplicateArray;
        }
#endregion

        #region Check ESN Integrity
        /// <summary>
        /// Check ESN Integrity
        /// </summary>
        /// <param name="esn"></param>
        bool checkESNIntegrity(uint esn)
        {
            // confirm data is in range (0 - 2^29-1)
            if (esn > 0 && esn <= (Math.Pow(2, 29) - 1)) return true; else return false;
        }
#endregion

        #region Check Is ESN Still Connected
        /// <summary>
        /// Queries the ESN of the unit on the given COM port and checks whether it is the expected one.
        /// </summary>
        /// <param name="esnTryingToConnectTo"></param>
        /// <param name="comPort"></param>
        /// <returns></returns>
        public bool isEsnStillConnected(int esnTryingToConnectTo, string comPort)
        {
            logWrite.generalLogWriting("------------------------------------Starting Programming------------------------------------------");
            logWrite.generalLogWriting("Getting com ports.");
            // The query frame is five bytes and its second byte, 0x05, equals that length;
            // requeryESN sends the same frame.
            byte[] txBuffer = { 0xAA, 0x05, 0x01, 0x50, 0xD5 };
             string [] theCOMPorts = new string [] { comPort };
             
            // If COM Ports are not available, output an error message.
            if (theCOMPorts.Length == 0)
            {
                MessageBox.Show("Windows is not registering any SMARTONE Configuration Cables", "Error");
                return false;
            }
            logWrite.generalLogWriting("Total Com Ports: " + theCOMPorts.Length);
            for (int i = 0; i < (theCOMPorts.Length); i++)
            {

                string szComPort = theCOMPorts[i];
                logWrite.generalLogWriting("-------------------------------------------------Working with com port " + szComPort + "---------------------------------------------------------------");
                // Only one port is ever checked, since the array holds just comPort. An empty or
                // null reply throws instead of returning false. The reply is kept apart from the
                // form's shared RXBuffer, which a failed query would otherwise leave null.
                byte[] RXBuffer = SerialUtil.runSerialCommand(txBuffer, szComPort, 4, 2000, "Running Query ESN Command", false);


                if (RXBuffer == null || RXBuffer.Length == 0)
                {
                    throw new Exception("Query ESN Command failed.");
                }

                // The ESN is read big-endian from reply bytes 3 to 6: bytes 00 01 02 03 give
                // 0x00010203, which is 66051.
                uint esn = Convert.ToUInt32((RXBuffer[3] << 24) + (RXBuffer[4] << 16) + (RXBuffer[5] << 8) + RXBuffer[6]);
                logWrite.generalLogWriting("ESN Received: " + esn);
                // Only an ESN in the accepted range, 1 to 2^29 - 1 (536870911), is compared. A
                // uint and an int are compared as long values, so a negative esnTryingToConnectTo
                // never matches.
                if (checkESNIntegrity(esn))
                {
                    if (esn == esnTryingToConnectTo)
                        return true;
                }
                else
                {
                    logWrite.generalLogWriting("ESN Received is not right");
                }
            }
            // Reached when the port's ESN is out of range or is not the expected one.
            return false;
        }
        #endregion

        #region Requery ESN
        /// <summary>
        /// Requery of All ESN Numbers connected to the serial ports
        /// </summary>
        public void requeryESN()
        {

            //Command 5, 0x50
            byte[] txBuffer = { 0xAA, 0x05, 0x01, 0x50, 0xD5 };
            // index first counts WMI matches and is later reused to count the empty slots to trim.
            // thisCOMSArray is sized to the number of ports Windows lists, which caps how many WMI
            // matches fit.
            int index = 0;
            int retry;
            int noOfCOMs = System.IO.Ports.SerialPort.GetPortNames().Length;
            string[] actualCOMsArray;
            string[] thisCOMSArray = new string[noOfCOMs];
            bool wmiLookupFailedFlag = false;

            logWrite.generalLogWriting("requeryESN ports: " + noOfCOMs);

            // With no ports listed, the user is told and the method returns before any WMI query.
            if (thisCOMSArray.Length == 0)
            {
                MessageBox.Show("Windows is not registering any SMARTONE Configuration Cables", "Error");
                return;
            }

            Thread.Sleep(2000);

            try
            {
                // WMI's MSSerial_PortName class lists serial ports with their device instance
                // names; only active ones whose instance name contains the given USB vendor and
                // product IDs are kept. If more match than the array holds, storing one throws,
                // and the catch falls back to the full port list.
                using (var searcher = new ManagementObjectSearcher
                    ("root\\WMI", "SELECT * FROM MSSerial_PortName"))
                {
                    foreach (ManagementObject queryObj in searcher.Get())
                    {
                        var name = queryObj["InstanceName"].ToString();
                        var isactive = queryObj["Active"].ToString();
                        if (name.Contains("Vid_067b&Pid_2303") && isactive.Contains("True"))
                        {
                            thisCOMSArray[index] = queryObj["PortName"].ToString();
                            index++;
                        }
                    }
                    // When WMI finds no matching cable, or the query throws, wmiLookupFailedFlag
                    // stays set and every port Windows lists is probed instead of the filtered
                    // set.
                    if (index != 0)
                    {

                        // index now counts empty slots. Each null met is overwritten with the
                        // placeholder "DDDDDDD" at the first remaining null, and the sort is
                        // relied on to put the placeholders after the port names so the resize
                        // cuts them off. Four listed ports with matches COM3 and COM7 end as just
                        // COM3 and COM7.
                        index = 0;

                        Array.ForEach(thisCOMSArray,
                        delegate (string s)
                        {
                            if (s == null)
                            {
                                thisCOMSArray.SetValue("DDDDDDD", Array.IndexOf(thisCOMSArray, null));
                                index++;
                            }
                        });

                        Array.Sort(thisCOMSArray, ns.StringLogicalComparer.Default);

                        if (index > 0)
                        {
                            Array.Resize(ref thisCOMSArray, thisCOMSArray.Length - index);
                        }
                    }
                    else
                        wmiLookupFailedFlag = true;
                }
            }
            catch
            {
                wmiLookupFailedFlag = true;
            }
            // Windows' own port list is the fallback; when WMI matched, it is overwritten with the
            // matched names and resized to their count.
            actualCOMsArray = SerialPort.GetPortNames();
            if (!wmiLookupFailedFlag)
            {
                Array.Resize(ref actualCOMsArray, thisCOMSArray.Length);
                Array.Copy(thisCOMSArray, actualCOMsArray, thisCOMSArray.Length);

            }
            // A single port needs no sort, and an empty list ends the method here.
            if (actualCOMsArray.Length > 1)
            {
                Array.Sort(actualCOMsArray, ns.StringLogicalComparer.Default);
            }

            else if (actualCOMsArray.Length == 0)
                return;

            int i, counter;
            byte noOfErrors = 0;
            // After sorting, equal names sit side by side, so an entry equal to the one just
            // before it becomes "DDDDDD" and is counted. A second sort moves the placeholders to
            // the end and the resize drops them, so COM3, COM3, COM4 becomes COM3, COM4.
            for (i = 0, counter = 0; i < actualCOMsArray.Length; i++)
            {
                if (i > 0 && (actualCOMsArray[i] == actualCOMsArray[i - 1]))
                {
                    actualCOMsArray[i] = "DDDDDD";
                    counter++;
                }
            }

            if (counter > 0)
            {
                Array.Sort(actualCOMsArray, ns.StringLogicalComparer.Default);
                Array.Resize(ref actualCOMsArray, (actualCOMsArray.Length) - counter);
            }

            sCOMSError.setArraySize(actualCOMsArray.Length);

            // A set _shouldStop makes the method call talkToDeviceEnable(true) and return; most of
            // these checks also call progressBarValue(0).
            if (this._shouldStop == true)
            {
                talkToDeviceEnable(true);
                progressBarValue(0);
                return;
            }
            Int32 countLoop = 0;
            Int32 portIndex = 0;
            uint esnCUint;
            bool unitFound = false;
            int RxDataLength = 0;
            byte RXLength = 0;
            bool RXOKFlag = false;

            // Every probe in both passes uses 9600 baud, 8 data bits, no parity and one stop bit.
            int baudRateFor = 9600;

            int cBaudSettings = baudRateFor;

            int portCount = actualCOMsArray.Length;

            // The shared error record is cleared and sized to the final port count. noOfErrors
            // indexes its sErrorCOMsArray and grows by one for each recorded failure, across both
            // the first pass and the retries.
            sCOMSError.Clear();
            sCOMSError.setArraySize(portCount);
            noOfErrors = 0;
            // progress is three units per port and is passed to progressBarIncrement during the
            // retries; count tallies the ports that answer cleanly there.
            decimal progress = 3 * portCount;
            decimal progressCounter = progress;
            decimal count = 0;
            Boolean errorPortFoundFlag = false;
            // One SerialPort object is reused for every port. SerialPort lets PortName change only
            // while the port is closed, which is why it is closed before each change. It opens on
            // the first name, which exists because an empty list returned earlier.
            using (SerialPort cSerialPort = new SerialPort(actualCOMsArray[portIndex], cBaudSettings, Parity.None, 8, StopBits.One))
            {
                // countLoop bounds the number of probes, and portIndex points into
                // actualCOMsArray, which shrinks as ports answer; both are adjusted after each
                // probe.
                for (countLoop = 0; countLoop < portCount; countLoop++)
                {
                    sCOMSError.sCRCErrorFlag = false;

                    try
                    {
                        if (cSerialPort.IsOpen)
                        {
                            cSerialPort.Close();
                        }
                        cSerialPort.DtrEnable = false;

                        if (portIndex < actualCOMsArray.Length)
                        {
                            cSerialPort.PortName = actualCOMsArray[portIndex];
                            if (this._shouldStop == true)
                            {
                                talkToDeviceEnable(true);
                                progressBarValue(0);
                                return;
                            }
                            logWrite.generalLogWriting(" |6678| query unit for ESN" + actualCOMsArray[portIndex]);
                            // Each probe closes the port, waits 2 s, opens it, raises DTR and
                            // waits another 2 s before sending, so this pass takes at least four
                            // seconds per port.
                            cSerialPort.Close();
                            Thread.Sleep(2000);
                            cSerialPort.Open();
                            cSerialPort.DtrEnable = true;
                            progressBarValue(0);
                            Thread.Sleep(2000);
                            RXLength = 0;
                            RXOKFlag = false;
                            // txBuffer[1] bytes are written, which is the whole five-byte frame.
                            // Replies go into the form's RXBuffer field, not into a local buffer.
                            cSerialPort.Write(txBuffer, 0, txBuffer[1]);
                            cSerialPort.ReadTimeout = 3000;
                            // Bytes are read one at a time until a frame is complete. Any first
                            // byte other than 0xAA restarts the count, so leading noise is
                            // skipped. The second byte is taken as the total frame length, and
                            // reading stops once RXLength reaches it. A length above 50
                            // (RxDataLength above 45) stops the read at once. If no byte arrives
                            // within ReadTimeout, the read throws and the catch below records the
                            // port as errored.
                            while (RXOKFlag == false)
                            {
                                cSerialPort.Read(RXBuffer, RXLength++, 1);
                                if (RXBuffer[0] == 0xAA)
                                {
                                    if (RXLength >= 2)
                                    {
                                        if (RXLength == 2)
                                        {
                                            RxDataLength = RXBuffer[1] - 5;
                                        }
                                        if (RxDataLength > 45)
                                        {
                                            RXLength = 0;
                                            RXOKFlag = true;
                                        }
                                        else
                                        {
                                            if (RXBuffer[1] > 0)
                                            {
                                                if (RXLength >= RXBuffer[1])
                                                {
                                                    RXLength = 0;
                                                    RXOKFlag = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    RXLength = 0;
                                }
                            }

                            // A length byte of 0x09 marks the expected ESN reply. The ESN is
                            // logged before the CRC is checked, and even with a good CRC the reply
                            // is a failure unless its byte 2 echoes byte 2 of the command. Any
                            // other length is recorded as a command error.
                            if (RXBuffer[1] == 0x09)
                            {
                                esnCUint = Convert.ToUInt32((RXBuffer[3] << 24) + (RXBuffer[4] << 16) + (RXBuffer[5] << 8) + RXBuffer[6]);
                                logWrite.generalLogWriting(esnCUint + " esn ");
                                if (CRCFunctions.Check16CRC(RXBuffer))
                                {
                                    if (RXBuffer[2] != txBuffer[2])
                                    {
                                        // Each failure writes the port name into the next slot of
                                        // sErrorCOMsArray and sets sCRCErrorFlag, which decides
                                        // after the try whether the port stays in the list for the
                                        // retries.
                                        sCOMSError.sErrorCOMsArray[noOfErrors++] = actualCOMsArray[portIndex];
                                        sCOMSError.sCRCErrorFlag = true;
                                        errorLogWrite("|ESN| Response Error -> 0x" + txBuffer[2].ToString("X"), actualCOMsArray[portIndex]);
                                    }
                                }
                                else
                                {
                                    sCOMSError.sErrorCOMsArray[noOfErrors++] = actualCOMsArray[portIndex];
                                    sCOMSError.sCRCErrorFlag = true;
                                    errorLogWrite("CRC Error -> 0x" + txBuffer[2].ToString("X"), actualCOMsArray[portIndex]);
                                }
                            }
                            else
                            {
                                sCOMSError.sErrorCOMsArray[noOfErrors++] = actualCOMsArray[portIndex];
                                sCOMSError.sCRCErrorFlag = true;
                                errorLogWrite("|6767| Command Error -> 0x" + txBuffer[2].ToString("X"), actualCOMsArray[portIndex]);
                            }
                            if (this._shouldStop == true)
                            {
                                talkToDeviceEnable(true);
                                progressBarValue(0);
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Timeouts, open failures and other exceptions are recorded the same way
                        // as bad replies.
                        sCOMSError.sErrorCOMsArray[noOfErrors++] = actualCOMsArray[portIndex];
                        sCOMSError.sCRCErrorFlag = true;
                        errorLogWrite("|6786| Exception -> " + ex.Message, actualCOMsArray[portIndex]);
                    }
                    finally
                    {
                        // Whatever happened, DTR is dropped and the port closed. RXBuffer is
                        // zeroed so a stale 0xAA or length byte can't end the next port's frame
                        // early.
                        cSerialPort.DtrEnable = false;

                        if (cSerialPort.IsOpen)
                        {
                            cSerialPort.Close();
                        }
                        Array.Clear(RXBuffer, 0, RXBuffer.Length);
                        RXOKFlag = false;
                    }
                    if (this._shouldStop == true)
                    {
                        talkToDeviceEnable(true);
                        return;
                    }
                    // A port that answered cleanly is replaced with a placeholder, sorted to the
                    // end and cut off. portIndex is stepped back so the increment below lands
                    // on the entry that moved into this slot. Failed ports stay in the array.
                    if (sCOMSError.sCRCErrorFlag == false)
                    {
                        if (actualCOMsArray.Length != 0)
                        {
                            actualCOMsArray[portIndex] = "DDDDDDD";
                            Array.Sort(actualCOMsArray, ns.StringLogicalComparer.Default);
                            Array.Resize(ref actualCOMsArray, actualCOMsArray.Length - 1);
                            portIndex--;
                        }

                        // Example with ports A and B that both answer. A succeeds at countLoop 0,
                        // the array becomes just B and portIndex returns to 0; countLoop is not
                        // stepped back, so B is probed at countLoop 1. When B succeeds, countLoop
                        // and portCount both drop to give 1 against 1 after the increment, and the
                        // loop ends with an empty array.
                        if (countLoop > 0)
                        {
                            countLoop--;
                            portCount--;
                        }
                    }
                    sCOMSError.sCRCErrorFlag = false;
                    portIndex++;
                }
            }//port open

            // Only ports that failed remain in actualCOMsArray by now. It is blanked and refilled
            // from the non-null entries of sErrorCOMsArray, then sorted, so the retry list matches
            // the recorded failures.
            Array.Clear(actualCOMsArray, 0, actualCOMsArray.Length);
            index = 0;

            //copy errored ones back into the array
            foreach (string errorCOMPort in sCOMSError.sErrorCOMsArray)
            {
                if (errorCOMPort != null)
                {
                    actualCOMsArray[index] = errorCOMPort;
                    errorPortFoundFlag = true;
                    index++;
                }
            }

            sCOMSError.setArraySize(actualCOMsArray.Length);
            Array.Sort(actualCOMsArray, ns.StringLogicalComparer.Default);

            if (this._shouldStop == true)
            {
                talkToDeviceEnable(true);
                return;
            }

            if (errorPortFoundFlag)
            {
                errorPortFoundFlag = false;
                // Failed ports are probed esnRetry more times. Ports that now answer are removed
                // from actualCOMsArray, so later passes probe only the ones still failing, and
                // every new failure is appended again to sErrorCOMsArray.
                for (retry = 0; retry < esnRetry; retry++) // ping the already errored ones once more
                {
                    if (this._shouldStop == true)
                    {
                        talkToDeviceEnable(true);
                        return;
                    }
                    for (i = 0; i < sCOMSError.sErrorCOMsArray.Length; i++)
                    {
                        // A null left here by removing a repeat also ends the copy into
                        // copyErrorCOMsArray at the end of the method.
                        if (i > 0 && (sCOMSError.sErrorCOMsArray[i] == sCOMSError.sErrorCOMsArray[i - 1]))
                        {
                            sCOMSError.sErrorCOMsArray[i] = null;
                        }
                    }
                    if (actualCOMsArray.Length != 0)
                    {
                        // The retry probe is shorter: DTR is raised before Open, followed by a 500
                        // ms wait and a 500 ms read timeout, against 2 s waits and 3 s in the
                        // first pass.
                        Thread.Sleep(100);
                        countLoop = 0;
                        portIndex = 0;
                        esnCUint = 0;
                        RxDataLength = 0;
                        RXLength = 0;
                        RXOKFlag = false;
                        // retryPortCount does here what portCount did in the first pass, shrinking
                        // by one for each port that answers after the first probe.
                        int retryPortCount = actualCOMsArray.Length;
                        using (SerialPort cSerialPort = new SerialPort(actualCOMsArray[portIndex], 9600, Parity.None, 8, StopBits.One))
                        {
                            for (countLoop = 0; countLoop < retryPortCount; countLoop++)
                            {
                                cSerialPort.DtrEnable = false;
                                sCOMSError.sCRCErrorFlag = false;
                                try
                                {
                                    if (!cSerialPort.IsOpen)
                                    {
                                        cSerialPort.Close();
                                    }
                                    if (actualCOMsArray.Length != 0)
                                    {
                                        if (portIndex < actualCOMsArray.Length)
                                        {
                                            cSerialPort.PortName = actualCOMsArray[portIndex];
                                            if (this._shouldStop == true)
                                            {
                                                talkToDeviceEnable(true);
                                                progressBarValue(0);
                                                return;
                                            }
                                            cSerialPort.DtrEnable = true;
                                            cSerialPort.Open();
                                            Thread.Sleep(500);
                                            RXLength = 0;
                                            RXOKFlag = false;
                                            cSerialPort.Write(txBuffer, 0, txBuffer[1]);
                                            logWrite.generalLogWriting("|6931|");
                                            cSerialPort.ReadTimeout = 500;
                                            // Same byte-by-byte frame reader as the first pass;
                                            // the comment there explains how the 0xAA start byte
                                            // and the length byte end it.
                                            while (RXOKFlag == false)
                                            {
                                                cSerialPort.Read(RXBuffer, RXLength++, 1);
                                                if (RXBuffer[0] == 0xAA)
                                                {
                                                    if (RXLength >= 2)
                                                    {
                                                        if (RXLength == 2)
                                                        {
                                                            RxDataLength = RXBuffer[1] - 5;
                                                        }
                                                        if (RxDataLength > 45)
                                                        {
                                                            RXLength = 0;
                                                            RXOKFlag = true;
                                                        }
                                                        else
                                                        {
                                                            if (RXBuffer[1] > 0)
                                                            {
                                                                if (RXLength >= RXBuffer[1])
                                                                {
                                                                    RXLength = 0;
                                                                    RXOKFlag = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    RXLength = 0;
                                                }
                                            }
                                            // Same acceptance rule as the first pass, but these
                                            // error logs show the reply's byte 2 instead of the
                                            // command's.
                                            if (RXBuffer[1] == 0x09)
                                            {
                                                if (CRCFunctions.Check16CRC(this.RXBuffer))
                                                {
                                                    if (RXBuffer[2] != txBuffer[2])
                                                    {
                                                        sCOMSError.sErrorCOMsArray[noOfErrors++] = actualCOMsArray[portIndex];
                                                        sCOMSError.sCRCErrorFlag = true;
                                                        errorLogWrite("Response Error -> 0x" + RXBuffer[2].ToString("X"), actualCOMsArray[portIndex]);
                                                    }
                                                }
                                                else
                                                {
                                                    sCOMSError.sErrorCOMsArray[noOfErrors++] = actualCOMsArray[portIndex];
                                                    sCOMSError.sCRCErrorFlag = true;
                                                    errorLogWrite("CRC Error -> 0x" + RXBuffer[2].ToString("X"), actualCOMsArray[portIndex]);
                                                }
                                            }
                                            else
                                            {
                                                sCOMSError.sErrorCOMsArray[noOfErrors++] = actualCOMsArray[portIndex];
                                                errorLogWrite("|ESN| Command Error ---> 0x" + RXBuffer[2].ToString("X"), actualCOMsArray[portIndex]);
                                                sCOMSError.sCRCErrorFlag = true;
                                            }
                                            if (this._shouldStop == true)
                                            {
                                                talkToDeviceEnable(true);
                                                progressBarValue(0);
                                                return;
                                            }
                                            if (sCOMSError.sCRCErrorFlag == false)
                                            {
                                                new ListViewItem(new string[] { myESNVariable.ToString(), TI_FW_Ver_Major.ToString() + TI_FW_Ver_Minor.ToString() + ARM_FW_Ver_Major.ToString() + ARM_FW_Ver_Minor.ToString(), cSerialPort.PortName });

                                                if (unitFound == true)
                                                {
                                                    if (TI_FW_Ver_RC == 0)
                                                    {
                                                        new ListViewItem(new string[] { myESNVariable.ToString(), TI_FW_Ver_Major.ToString() + TI_FW_Ver_Minor.ToString(), cSerialPort.PortName, baudRateFor.ToString() });
                                                    }
                                                    else
                                                    {
                                                        new ListViewItem(new string[] { myESNVariable.ToString(), TI_FW_Ver_Major.ToString() + TI_FW_Ver_Minor.ToString() + TI_FW_Ver_RC.ToString(), cSerialPort.PortName, baudRateFor.ToString() });
                                                    }
                                                }
                                                // count goes up by one for each port that answers
                                                // cleanly in a retry; progressCounter drops by 3 per
                                                // answer but is held at 1 or more.
                                                logWrite.generalLogWriting("|7018| counter " + count);
                                                progressCounter = progressCounter - 3;
                                                if (progressCounter <= 0)
                                                    progressCounter = 1;
                                                count++;
                                            }
                                            // One progress step for each completed exchange; after
                                            // the try a further 3 steps are added for a clean
                                            // answer, or 1 for a failure.
                                            progressBarIncrement(1, Convert.ToInt32(progress));
                                        }
                                        else
                                            sCOMSError.sCRCErrorFlag = true;
                                    }
                                }//try end
                                catch (Exception ex)
                                {
                                    // Exceptions, including read timeouts, are appended as
                                    // failures again.
                                    sCOMSError.sErrorCOMsArray[noOfErrors++] = actualCOMsArray[portIndex];
                                    sCOMSError.sCRCErrorFlag = true;
                                    errorLogWrite("|7042| Exception -> " + ex.Message, actualCOMsArray[portIndex]);
                                }

                                finally
                                {
                                    if (cSerialPort.IsOpen)
                                    {
                                        cSerialPort.Close();
                                    }
                                    Array.Clear(RXBuffer, 0, RXBuffer.Length);
                                    RXOKFlag = false;
                                }
                                if (this._shouldStop == true)
                                {
                                    talkToDeviceEnable(true);
                                    progressBarValue(0);
                                    return;
                                }
                                // A clean answer removes the port from the list the same way as in
                                // the first pass.
                                if (sCOMSError.sCRCErrorFlag == false)
                                {
                                    if (actualCOMsArray.Length != 0)
                                    {
                                        actualCOMsArray[portIndex] = "DDDDDDD";
                                        Array.Sort(actualCOMsArray, ns.StringLogicalComparer.Default);
                                        Array.Resize(ref actualCOMsArray, actualCOMsArray.Length - 1);
                                        portIndex--;
                                    }

                                    if (countLoop > 0)
                                    {
                                        countLoop--;
                                        retryPortCount--;
                                    }
                                    Array.Sort(actualCOMsArray, ns.StringLogicalComparer.Default);
                                    progressBarIncrement(3, Convert.ToInt32(progress));
                                }
                                else progressBarIncrement(1, Convert.ToInt32(progress));
                                sCOMSError.sCRCErrorFlag = false;
                                portIndex++;

                            }
                        }
                    }
                }//setsOfErrored for
            }

            // The bar is set to 10000 once all probing has ended, before the final cancel check.
            progressBarValue(10000);

            if (this._shouldStop == true)
            {
                talkToDeviceEnable(true);
                progressBarValue(0);
                return;
            }

            // copyErrorCOMsArray is cleared and refilled with the leading entries of
            // sErrorCOMsArray up to its first null, so names after a nulled repeat are not copied.
            countLoop = 0;
            Array.Clear(sCOMSError.copyErrorCOMsArray, 0, sCOMSError.copyErrorCOMsArray.Length);
            while (sCOMSError.sErrorCOMsArray[countLoop] != null)
            {
                sCOMSError.copyErrorCOMsArray[countLoop] = sCOMSError.sErrorCOMsArray[countLoop];
                countLoop++;
            }
            errorPortFoundFlag = false;
            // After this loop, errorPortFoundFlag tells whether any failed port was copied.
            foreach (string theCOMs in sCOMSError.copyErrorCOMsArray)
            {
                if (theCOMs != null)
                {
                    errorPortFoundFlag = true;
                }
            }

            if (this._shouldStop == true)
            {
                talkToDeviceEnable(true);
                progressBarValue(0);
                return;
            }

            // Both outcomes are only logged, with the clean-answer count; no message is shown
            // here.
            if (errorPortFoundFlag)
            {
                if (count == 0)
                {
                    logWrite.generalLogWriting("|7148| counter " + count);
                }
                else
                {
                    logWrite.generalLogWriting("|7157| counter " + count);
                }
            }
            // A normal finish sets the bar to 0 and calls talkToDeviceEnable(true), the same calls
            // the cancel paths make.
            progressBarValue(0);
            talkToDeviceEnable(true);
        }
        #endregion
    }

} 
