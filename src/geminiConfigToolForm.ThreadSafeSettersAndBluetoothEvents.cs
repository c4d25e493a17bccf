/*
 * Keeps the device-configuration form's controls current while device work runs on other threads,
 * and reacts to Bluetooth scan and command events. Each setter checks InvokeRequired and, when
 * called off the UI thread, re-invokes itself through Invoke with the same arguments, so the real
 * work always runs on the thread that owns the controls. The Bluetooth handlers add detected
 * devices to firmwareESNListView, advance or reset progressBar1, and copy configuration bytes read
 * from a device into the shared parameter objects before the form is refreshed from them. The
 * number of rows in firmwareESNListView decides whether the program button and the device menu
 * items may be enabled. The handlers for detection completion, command errors and query-state
 * replies end by calling unsubscribeBluetoothEvent. The rest are designer handlers that relabel
 * the input controls and build modal unlock dialogs.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using System.Collections;
using System.Security.Permissions;
using System.Text;
using System.Drawing;
using Microsoft.Win32;
using System.Management;
using System.ComponentModel;
using SMARTONEB.Bluetooth;
using SMARTONEB.Bluetooth.Events;
using SMARTONEB.Bluetooth.Events.UIEvents;


namespace SMARTONEB
{
    public partial class geminiConfigToolForm : Form
    {

        /// <summary>
        /// Appends one comma-separated row to the error log: the short date, the time as HH:mm,
        /// Message, then COMS, ending with the writer's newline. The folder must already exist,
        /// because neither File.Create nor StreamWriter creates directories.
        /// </summary>
        private static void errorLogWrite(String Message, String COMS)
        {
            if (!File.Exists("C:/Taltevia/Files/Error.Log2"))
            {
                // File.Create returns an open FileStream; closing it at once releases the handle
                // so the StreamWriter below can open the same file.
                File.Create("C:/Taltevia/Files/Error.Log2").Close();
            }



            // The second argument true opens the file in append mode, so earlier rows are kept.
            using (StreamWriter w = new StreamWriter("C:/Taltevia/Files/Error.Log2", true))
            {
                string nl = w.NewLine;
                w.Write(DateTime.Now.Date.ToShortDateString() + ",");
               
                w.Write(DateTime.Now.ToLocalTime().ToString("HH:mm") + ",");
                w.Write(Message + ",");
                w.Write(COMS + nl);
            }

        }

        /// <summary>
        /// Returns true for ESNs in the closed ranges 2370000–2379999, 3300000–3399999 and
        /// 4500340–4600999, and also for an ESN of 0. For example, 3350000 matches the second
        /// range, while 2380000 matches none and returns false.
        /// </summary>
        public bool isSmartOneSolar(uint esn)
        {
            if ((esn >= 2370000) && (esn <= 2379999))
            {
                return true;
            }
            else if ((esn >= 3300000) && (esn <= 3399999))
            {
                return true;
            }
            else if (esn >= 4500340 && esn <= 4600999)
            {
                return true;
            }
            else if (esn == 0)
            { return true; }


            return false;
        }

        /// <summary>
        /// Tests the ESN against two ranges whose bounds are exclusive. As a side effect it sets
        /// _areAnySmartOneC on a match, and it never clears that flag. For example, 2600000 returns
        /// true, 2599999 returns false, and 4399999 returns false because the upper test is strict.
        /// </summary>
        public bool isSmartOneC(uint esn)
        {

            

            if ((esn > 2599999) && (esn < 2700000))
            {

                // The flag stays set once any SmartOne C ESN has been checked, so later code can
                // tell that one was seen.
                _areAnySmartOneC = true;
                return true;
            }
            else if ((esn > 4300000) && (esn < 4399999))
            {

                _areAnySmartOneC = true;
               
                return true;
            }
            
                    

            return false;
        }

        /// <summary>
        /// Restores mixedProductsWithMotion to its standard four-line notice. Each sentence ends in
        /// "\n", so the message box shows each sentence on its own line.
        /// </summary>
        private void resetMixedProductsWithMotionText()
        {
            mixedProductsWithMotion = "Configuration settings were requested from chosen device.\n" +
                                     "Both SmartOne Bs and SmartOne Cs/Solars were detected.\n" +
                                     "FACTORY DEFAULT vibration detection settings for alternate device will be loaded onto form.\n" +
                                     "If using motion, please verify desired motion detection settings before programming devices.";
                
        }

        /// <summary>
        /// Adds a row to the ESN list on the UI thread, grays it out when any of its columns reads
        /// exactly "BEACONING", and updates the ESN header count. For example, the third item added
        /// makes the header read "ESN - (3)".
        /// </summary>
        private void listViewAdd(ListViewItem lvi)
        {
            if (this.firmwareESNListView.InvokeRequired)
            {
                SetListViewCallback d = new SetListViewCallback(listViewAdd);
                // Invoke blocks the worker thread until the UI thread has run this method again
                // with the same item. That second run takes the else branch.
                this.Invoke(d, new object[] { lvi });

              
            }
            else
            {

                var subItems = lvi.SubItems;
                bool isBeaconing = false;
                for (int i = 0; i < subItems.Count; i++)
                {
                    // Equals is an exact, case-sensitive match, so text such as "Beaconing" leaves
                    // the row in the default color.
                    if (subItems[i].Text.Equals("BEACONING"))
                    {
                        isBeaconing = true;
                    }
                }

                if (isBeaconing)
                {
                    lvi.ForeColor = Color.Gray;
                }
                firmwareESNListView.Items.Add(lvi);
                ESNColumnHeader.Text = "ESN - (" + firmwareESNListView.Items.Count.ToString() + ")";
                 // A width of -2 is the WinForms value that resizes a column to fit its header
                 // text, so each column is re-fitted after the header and contents change.
                 ESNColumnHeader.Width = -2;
                COMSColumnHeader.Width = -2;
                TIFWVersionColumnHeader.Width = -2;
                deviceStatus.Width = -2;
                this.firmwareESNListView.Refresh();
            }
        }
    

        /// <summary>
        /// Advances progressBar1 by (Maximum / myDivisor) / myInt, using integer division at both
        /// steps. For example, with Maximum 100, myDivisor 10 and myInt 2, the step is 10 / 2 = 5.
        /// When either quotient truncates to 0, the bar does not move, and a zero argument throws
        /// DivideByZeroException; updateProgressBar only calls this when both values are positive.
        /// </summary>
        private void progressBarIncrement(int myInt, int myDivisor)
        {
   
            if (this.progressBar1.InvokeRequired)
            {
                SetIntCallback2 d2 = new SetIntCallback2(progressBarIncrement);
                // Runs this method again on the UI thread through a two-integer delegate.
                this.Invoke(d2, new object[] { myDivisor, myInt });
            }
            else
            {


                
                int step = (progressBar1.Maximum/myDivisor)/myInt;
                Console.WriteLine("Maximum: " + progressBar1.Maximum + ", myDivisor: " + myDivisor + ", myInt: " + myInt  +"Dummy: "+ step);
                    // Increment adds to Value and clamps the result to the bar's Maximum, so
                    // repeated steps cannot overrun it.
                    progressBar1.Increment(step);






            }
        }

        /// <summary>
        /// Sets progressBar1 to an absolute position. The Bluetooth handlers pass 0 to reset the
        /// bar after a command finishes or fails.
        /// </summary>
        private void progressBarValue(int myInt)
        {
            if (this.progressBar1.InvokeRequired)
            {
                SetIntCallback d = new SetIntCallback(progressBarValue);
                this.Invoke(d, new object[] { myInt });


            }
            else
            {
                progressBar1.Value = myInt;
            }
        }

        
        /// <summary>
        /// Switches the form between busy and idle. false hides Refresh, shows Abort and disables
        /// the device menu items. true restores Refresh and the default cursor, and enables the
        /// program button and the device menu items only when the ESN list has at least one row.
        /// </summary>
        void talkToDeviceEnable(bool myBool)
        {
            if (this.refreshESNButton.InvokeRequired  || this.programButton.InvokeRequired || this.abortSearchButton.InvokeRequired || this.modeOfOperationGroupBox.InvokeRequired)
            {
                SetDeviceCallback d = new SetDeviceCallback(talkToDeviceEnable);
                this.Invoke(d, new object[] { myBool });
                // This return matters: without it, the menu-item code after the if/else would also
                // run on the calling worker thread after Invoke had already handled it.
                return;
            }
            else
            {
                if (myBool == false)
                {
                    // When disabling, the program button is left as it is; only the Refresh/Abort
                    // pair is swapped.
                    refreshESNButton.Visible = myBool;
                    abortSearchButton.Visible = !myBool;
                }
                else
                {
                    
                    if (this.firmwareESNListView.Items.Count > 0)
                    {
                        programButton.Enabled = myBool;
                        refreshESNButton.Visible = myBool;
                        abortSearchButton.Visible = !myBool;
                        this.Cursor = Cursors.Default;
                        

                    }
                    else
                    {
                        refreshESNButton.Visible = myBool;
                        abortSearchButton.Visible = !myBool;
                        this.Cursor = Cursors.Default;
                        


                    }
                }
            }

            if (myBool == false)
            {
                readConfigurationFromDeviceToolStripMenuItem.Enabled = myBool;
                deviceTestingToolStripMenuItem.Enabled = myBool;
                loadStatisticalInformationToolStripMenuItem.Enabled = myBool;
                testVibrationSensorSensitivityToolStripMenuItem.Enabled = myBool;
                test2ToolStripMenuItem.Enabled = myBool;

                // test2ToolStripMenuItem is made visible here only in an engineering build, and
                // only on the disabling path.
                if(engrVersion)
                {
                    test2ToolStripMenuItem.Visible = true;
                }


            }
            else
            {
                // With an empty ESN list, re-enabling leaves these menu items disabled, because
                // there is no device to read from or test.
                if ((this.firmwareESNListView.Items.Count > 0))
                {
                    readConfigurationFromDeviceToolStripMenuItem.Enabled = myBool;
                    deviceTestingToolStripMenuItem.Enabled = myBool;
                    loadStatisticalInformationToolStripMenuItem.Enabled = myBool;
                    testVibrationSensorSensitivityToolStripMenuItem.Enabled = myBool;
                    test2ToolStripMenuItem.Enabled = myBool;
                }
            }

        }

        /// <summary>
        /// Ends a scan. On the UI thread it refreshes the header count, empties the progress bar,
        /// enables the program button only when rows exist, restores the idle controls through
        /// talkToDeviceEnable, and clears _shouldStop so the next scan is not stopped at once.
        /// </summary>
        private void refreshESNsDone()
        {
           
            if (this.firmwareESNListView.InvokeRequired)
            {
                SetRefreshESNDoneCallback d = new SetRefreshESNDoneCallback(refreshESNsDone);
                // The delegate takes no arguments, so Invoke is called without an argument array.
                this.Invoke(d);
            }
            else
            {
               
            
                ESNColumnHeader.Text = "ESN - (" + firmwareESNListView.Items.Count.ToString() + ")";
                
                this.firmwareESNListView.Refresh();
                progressBar1.Value = 0;
                this.programButton.Enabled = firmwareESNListView.Items.Count > 0;
                talkToDeviceEnable(true);
                _shouldStop = false;
            }
        }

        /// <summary>
        /// Enables or disables the serial-connection radio button from any thread.
        /// </summary>
        public void setConnectBySerialRadioButton(Boolean value)
        {
            if (this.serialPortRadioButton.InvokeRequired)
            {
                SetConnectBySerialRadioButtonCallback d = new SetConnectBySerialRadioButtonCallback(setConnectBySerialRadioButton);
                this.Invoke(d, new object[] { value });
            }
            else
            {

                this.serialPortRadioButton.Enabled = value;
            }

        }

        /// <summary>
        /// Sets the program button's Enabled state to true exactly when the ESN list has at least
        /// one row, and marshals to the UI thread if needed.
        /// </summary>
        public void enableProgramButton()
        {
            Console.Write("\n enableProgramButton method is called.");

            if (this.programButton.InvokeRequired)
            {
                EnableProgramButtonCallback d = new EnableProgramButtonCallback(enableProgramButton);
                this.Invoke(d);
            }
            else
            {
                if(firmwareESNListView.Items.Count > 0)
                {
                    programButton.Enabled = true;
                }else
                {
                    programButton.Enabled = false;
                }
            }
        }


        /// <summary>
        /// Writes the ESN-count state to the console when called on the UI thread, and changes no
        /// control. When called from another thread it does nothing.
        /// </summary>
        public void enableDfuButton()
        {
            Console.Write("\n enableDfuButton method is called.");

            if (!this.dfuButton.InvokeRequired)
            {
                if(firmwareESNListView.Items.Count > 0)
                {
                    Console.Write("\n count of esns is more than 1");
                }
                else
                {
                    Console.Write("\n count of esns is less than 1");
                }
            }
        }

        /// <summary>
        /// Enables or disables the Bluetooth-connection radio button from any thread.
        /// </summary>
        public void setConnectByBluetoothRadioButton(Boolean value)
        {
            if (this.bluetoothRadioButton.InvokeRequired)
            {
                SetConnectByBluetoothRadioButtonCallback d = new SetConnectByBluetoothRadioButtonCallback(setConnectByBluetoothRadioButton);
                this.Invoke(d, new object[] { value });
            }
            else
            {
                this.bluetoothRadioButton.Enabled = value;
            }

        }

        /// <summary>
        /// Shows either the Refresh button or the Abort button, never both: val selects Refresh,
        /// and !val selects Abort.
        /// </summary>
        public void setRefreshButtonVisibility(bool val)
        {
            if (this.refreshESNButton.InvokeRequired || this.abortSearchButton.InvokeRequired)
            {
                SetRefreshButtonVisibilityCallback d = new SetRefreshButtonVisibilityCallback(setRefreshButtonVisibility);
                this.Invoke(d, new object[] { val });
            }
            else
            {
                refreshESNButton.Visible = val;
                abortSearchButton.Visible = !val;
            }
        }
        /***************************************BLUETOOTH EVENTS****************/

        private void addDevice(object sender, DeviceDetectedEventArgs e)
        {
            // Each device found during a Bluetooth scan is passed as a ready-made ListViewItem;
            // listViewAdd marshals it onto the UI thread.
            listViewAdd(e.item);
        }




        /// <summary>
        /// A scan-canceled event only resets the form when the event says it was really canceled;
        /// otherwise it is ignored.
        /// </summary>
        private void cancelScan(object sender, ScanCanceledEventArgs e)
        {
            if (e.isCanceled)
            {
                this.refreshESNsDone();
            }
        }


        /// <summary>
        /// Events where either count is zero or negative are dropped, which keeps
        /// progressBarIncrement from dividing by zero.
        /// </summary>
        private void updateProgressBar(object sender, ProgressBarUpdatedEventArgs e)
        {
            if (e.increment > 0 && e.total > 0)
            {

                // increment becomes myInt and total becomes myDivisor. With a bar Maximum of 100,
                // total 4 and increment 1, each event advances the bar by 25.
                this.progressBarIncrement(e.increment, e.total);
            }
        }
      
        /// <summary>
        /// Copies a configuration read over Bluetooth into the parameter objects and then rebuilds
        /// the form from them. Every array is read from index 3 onward, so its first three bytes
        /// are never used here. A two-byte field is read as the high byte shifted by
        /// Globals.shiftAnEightBitValueBy plus the low byte; with a shift of 8, the bytes 0x01 and
        /// 0x2C give 300.
        /// </summary>
        private void updateConfiguration(object sender, ConfigurationReadEventArgs e)
        {
           
            // Indexes 3 through 10 of the general configuration are single-byte settings and are
            // copied unchanged.
            geminiOperationalConfigParameters.Channel_Interval = e.deviceGeneralConfiguration[3];
            geminiOperationalConfigParameters.NumTries = e.deviceGeneralConfiguration[4];
            geminiOperationalConfigParameters.MinInterval = e.deviceGeneralConfiguration[5];
            geminiOperationalConfigParameters.MaxInterval = e.deviceGeneralConfiguration[6];
            geminiOperationalConfigParameters.Dither = e.deviceGeneralConfiguration[7];
            geminiOperationalConfigParameters.Hysteresis = e.deviceGeneralConfiguration[8];

            geminiOperationalConfigParameters.Input1Setup = e.deviceGeneralConfiguration[9];
            geminiOperationalConfigParameters.Input2Setup = e.deviceGeneralConfiguration[10];

            // Indexes 11 through 38 hold fourteen big-endian 16-bit values: the contact interval,
            // the start delay, and Interval1 through Interval12.
            geminiOperationalConfigParameters.ContactNotNormalInterval = Convert.ToUInt16((e.deviceGeneralConfiguration[11] << Globals.shiftAnEightBitValueBy) + e.deviceGeneralConfiguration[12]);
            geminiOperationalConfigParameters.DelayToStart = Convert.ToUInt16((e.deviceGeneralConfiguration[13] << Globals.shiftAnEightBitValueBy) + e.deviceGeneralConfiguration[14]);

            // Interval1 joins its bytes with | where the other fields use +. The two give the same
            // value while the low byte fits below the shift.
            geminiOperationalConfigParameters.Interval1 = Convert.ToUInt16((e.deviceGeneralConfiguration[15]) << Globals.shiftAnEightBitValueBy | e.deviceGeneralConfiguration[16]);
            geminiOperationalConfigParameters.Interval2 = Convert.ToUInt16((e.deviceGeneralConfiguration[17] << Globals.shiftAnEightBitValueBy) + e.deviceGeneralConfiguration[18]);
            geminiOperationalConfigParameters.Interval3 = Convert.ToUInt16((e.deviceGeneralConfiguration[19] << Globals.shiftAnEightBitValueBy) + e.deviceGeneralConfiguration[20]);
            geminiOperationalConfigParameters.Interval4 = Convert.ToUInt16((e.deviceGeneralConfiguration[21] << Globals.shiftAnEightBitValueBy) + e.deviceGeneralConfiguration[22]);
            geminiOperationalConfigParameters.Interval5 = Convert.ToUInt16((e.deviceGeneralConfiguration[23] << Globals.shiftAnEightBitValueBy) + e.deviceGeneralConfiguration[24]);
            geminiOperationalConfigParameters.Interval6 = Convert.ToUInt16((e.deviceGeneralConfiguration[25] << Globals.shiftAnEightBitValueBy) + e.deviceGeneralConfiguration[26]);
            geminiOperationalConfigParameters.Interval7 = Convert.ToUInt16((e.deviceGeneralConfiguration[27] << Globals.shiftAnEightBitValueBy) + e.deviceGeneralConfiguration[28]);
            geminiOperationalConfigParameters.Interval8 = Convert.ToUInt16((e.deviceGeneralConfiguration[29] << Globals.shiftAnEightBitValueBy) + e.deviceGeneralConfiguration[30]);
            geminiOperationalConfigParameters.Interval9 = Convert.ToUInt16((e.deviceGeneralConfiguration[31] << Globals.shiftAnEightBitValueBy) + e.deviceGeneralConfiguration[32]);
            geminiOperationalConfigParameters.Interval10 = Convert.ToUInt16((e.deviceGeneralConfiguration[33] << Globals.shiftAnEightBitValueBy) + e.deviceGeneralConfiguration[34]);
            geminiOperationalConfigParameters.Interval11 = Convert.ToUInt16((e.deviceGeneralConfiguration[35] << Globals.shiftAnEightBitValueBy) + e.deviceGeneralConfiguration[36]);
            geminiOperationalConfigParameters.Interval12 = Convert.ToUInt16((e.deviceGeneralConfiguration[37] << Globals.shiftAnEightBitValueBy) + e.deviceGeneralConfiguration[38]);

            // Indexes 3 through 12 of the motion block hold five 16-bit intervals. Indexes 13
            // through 16 are single bytes: the motion flags, attack, decay and the motion square
            // size.
            geminiMotionCOLParameters.InMotionInterval = Convert.ToUInt16((e.motionAndChangeOfLocationParam[3] << Globals.shiftAnEightBitValueBy) + e.motionAndChangeOfLocationParam[4]);
            geminiMotionCOLParameters.StatisticsInterval = Convert.ToUInt16((e.motionAndChangeOfLocationParam[5] << Globals.shiftAnEightBitValueBy) + e.motionAndChangeOfLocationParam[6]);
            geminiMotionCOLParameters.ReplaceBatteryInterval = Convert.ToUInt16((e.motionAndChangeOfLocationParam[7] << Globals.shiftAnEightBitValueBy) + e.motionAndChangeOfLocationParam[8]);
            geminiMotionCOLParameters.InCOLSOLVInterval = Convert.ToUInt16((e.motionAndChangeOfLocationParam[9] << Globals.shiftAnEightBitValueBy) + e.motionAndChangeOfLocationParam[10]);
            geminiMotionCOLParameters.InCOLSOVInterval = Convert.ToUInt16((e.motionAndChangeOfLocationParam[11] << Globals.shiftAnEightBitValueBy) + e.motionAndChangeOfLocationParam[12]);
            geminiMotionCOLParameters.MotionBitFlags = e.motionAndChangeOfLocationParam[13];
            geminiMotionCOLParameters.Attack = e.motionAndChangeOfLocationParam[14];
            geminiMotionCOLParameters.Decay = e.motionAndChangeOfLocationParam[15];
            geminiMotionCOLParameters.MotionSquareSize = e.motionAndChangeOfLocationParam[16];



            // The same motion bytes are loaded into the SmartOne C parameter set too, so both
            // device families start from the device's values whichever one the form shows.
            smartOneCMotionCOLParameters.InMotionInterval = Convert.ToUInt16((e.motionAndChangeOfLocationParam[3] << Globals.shiftAnEightBitValueBy) + e.motionAndChangeOfLocationParam[4]);
            smartOneCMotionCOLParameters.StatisticsInterval = Convert.ToUInt16((e.motionAndChangeOfLocationParam[5] << Globals.shiftAnEightBitValueBy) + e.motionAndChangeOfLocationParam[6]);
            smartOneCMotionCOLParameters.ReplaceBatteryInterval = Convert.ToUInt16((e.motionAndChangeOfLocationParam[7] << Globals.shiftAnEightBitValueBy) + e.motionAndChangeOfLocationParam[8]);
            smartOneCMotionCOLParameters.InCOLSOLVInterval = Convert.ToUInt16((e.motionAndChangeOfLocationParam[9] << Globals.shiftAnEightBitValueBy) + e.motionAndChangeOfLocationParam[10]);
            smartOneCMotionCOLParameters.InCOLSOVInterval = Convert.ToUInt16((e.motionAndChangeOfLocationParam[11] << Globals.shiftAnEightBitValueBy) + e.motionAndChangeOfLocationParam[12]);
            smartOneCMotionCOLParameters.MotionBitFlagsC = e.motionAndChangeOfLocationParam[13];
            smartOneCMotionCOLParameters.Attack = e.motionAndChangeOfLocationParam[14];
            smartOneCMotionCOLParameters.Decay = e.motionAndChangeOfLocationParam[15];
            smartOneCMotionCOLParameters.MotionSquareSize = e.motionAndChangeOfLocationParam[16];


            // The change-of-location square size is raised to at least 200. For example, a device
            // value of 150 is stored as 200, while 500 stays 500. The clamped value goes into both
            // parameter sets.
            UInt16 squareSize = (Convert.ToUInt16((e.motionAndChangeOfLocationParam[17] << Globals.shiftAnEightBitValueBy) + e.motionAndChangeOfLocationParam[18]));
            if (squareSize < 200)
            {
                squareSize = 200;
            }
            geminiMotionCOLParameters.COLSquareSize = squareSize;
            geminiMotionCOLParameters.TXTimesHighPriority = e.motionAndChangeOfLocationParam[19];

            smartOneCMotionCOLParameters.COLSquareSize = squareSize;
            smartOneCMotionCOLParameters.TXTimesHighPriority = e.motionAndChangeOfLocationParam[19];


            // Indexes 3 through 19 of the accumulation block mix 16-bit moduli and rates with
            // single-byte count moduli, message-type settings for D0 to D11, and the vibration
            // input setup.
            geminiAccumCountParameters.Contact1AccumModulo = Convert.ToUInt16((e.accumulationAndCountSetup[3] << Globals.shiftAnEightBitValueBy) + e.accumulationAndCountSetup[4]);
            geminiAccumCountParameters.Contact2AccumModulo = Convert.ToUInt16((e.accumulationAndCountSetup[5] << Globals.shiftAnEightBitValueBy) + e.accumulationAndCountSetup[6]);
            geminiAccumCountParameters.VibrationAccumModulo = Convert.ToUInt16((e.accumulationAndCountSetup[7] << Globals.shiftAnEightBitValueBy) + e.accumulationAndCountSetup[8]);
            geminiAccumCountParameters.Contact1CountModulo = e.accumulationAndCountSetup[9];
            geminiAccumCountParameters.Contact2CountModulo = e.accumulationAndCountSetup[10];
            geminiAccumCountParameters.AccumTXRate = Convert.ToUInt16((e.accumulationAndCountSetup[11] << Globals.shiftAnEightBitValueBy) + e.accumulationAndCountSetup[12]);
            geminiAccumCountParameters.MessageTypeToD01 = e.accumulationAndCountSetup[13];
            geminiAccumCountParameters.MessageTypeToD23 = e.accumulationAndCountSetup[14];
            geminiAccumCountParameters.MessageTypeToD45 = e.accumulationAndCountSetup[15];
            geminiAccumCountParameters.MessageTypeToD67 = e.accumulationAndCountSetup[16];
            geminiAccumCountParameters.MessageTypeToD89 = e.accumulationAndCountSetup[17];
            geminiAccumCountParameters.MessageTypeToD1011 = e.accumulationAndCountSetup[18];
            geminiAccumCountParameters.VibInputSetup = e.accumulationAndCountSetup[19];


            // The four accelerometer sensitivity bytes at indexes 3 through 6 apply only to the
            // SmartOne C parameters.
            smartOneCAccelerometerParameters.OneAxisInt = e.accelerometerSensitivity[3];
            smartOneCAccelerometerParameters.OneAxisDec = e.accelerometerSensitivity[4];
            smartOneCAccelerometerParameters.TwoAxesInt = e.accelerometerSensitivity[5];
            smartOneCAccelerometerParameters.TwoAxesDec = e.accelerometerSensitivity[6];


            // Only the byte at index 3 of the speed-and-heading reply and of the power on/off
            // reply is used, as each feature's enabled setting.
            smartOneSolarSpeedAndHeadingParameter.Enabled = e.speedAndHeadingConfig[3];
            smartOneSolarPowerOnOffParameter.Enabled = e.powerOnOffConfig[3];

            // Resets the form and forces tracking mode, running its click handler directly because
            // setting Checked from code does not raise Click. This happens before
            // updateFormParametersFromDevice, so the device values are applied last.
            resetFormParameters();
            this.trackingModeRadioButton.Checked = true;
            trackingModeRadioButton_Click(this, EventArgs.Empty);
            // Selects the first tab of MineControl1 so the refreshed settings open on the first
            // page.
            this.MineControl1.SelectedIndex = 0;


           // The connected device's ESN is passed on, so the form can be filled according to that
           // device's type.
           updateFormParametersFromDevice(e.connectedDeviceESN);

            enableProgramButton();
            this.Refresh();
            // Hides the progress message boxes shown while the read was running; the Refresh calls
            // around them repaint the form.
            newMessageMessBox.Hide();
            msgBox.Hide();
            this.Refresh();
            // These two flags are shared with other parts of the form and are set only after the
            // form has been fully refreshed.
            loadOrReset = false;
            readyToShowError = true; 
        }



        /// <summary>
        /// Restores the controls for the Bluetooth command that failed, then, for every command
        /// type, empties the progress bar, shows the error message and unsubscribes from Bluetooth
        /// events. SaveConfiguration and QueryState need nothing beyond those common steps.
        /// </summary>
        private void showBluetoothError(object sender, BluetoothCommandErrorEventArgs e)
        {
        

            switch (e.type)
            {

                // After a failed scan both connection choices are enabled again, the Refresh
                // button returns, and the program button follows the current row count.
                case global::Bluetooth.BluetoothCommandType.DetectDevice:
                    this.setConnectByBluetoothRadioButton(true);
                    this.setConnectBySerialRadioButton(true);
                    this.setRefreshButtonVisibility(true);
                    this.enableProgramButton();
                    break;

                // After a failed read, the "reading" message boxes are closed so they do not stay
                // on screen over the error.
                case global::Bluetooth.BluetoothCommandType.ReadConfiguration:
                    newMessageMessBox.Hide();
                    msgBox.Hide();
                    enableProgramButton();
                    this.Refresh();
                    break;

                case global::Bluetooth.BluetoothCommandType.SaveConfiguration:
                    break;

                case global::Bluetooth.BluetoothCommandType.QueryState:
                    break;
            }

            progressBarValue(0);
            this.displayMessage(e.errorMsg, "Error");
            // Unsubscribing happens after the message is shown, so no further events from the
            // failed command reach the form.
            unsubscribeBluetoothEvent();

       
        }


        /// <summary>
        /// Run when a Bluetooth scan finishes normally. It returns the form to idle, lets the user
        /// choose a connection type again, and detaches the Bluetooth handlers.
        /// </summary>
        private void deviceDetectionCompleted(object sender)
        {
            talkToDeviceEnable(true);
            progressBarValue(0);
            enableProgramButton();
            setConnectByBluetoothRadioButton(true);
            setConnectBySerialRadioButton(true);
            unsubscribeBluetoothEvent();
        }

        /// <summary>
        /// Only a QueryState reply is decoded; replies to any other command type are ignored.
        /// Bluetooth events are unsubscribed in both cases.
        /// </summary>
        private void updateQueryStateResponse(object sender, MessageSentEventArgs e)
        {

            if (e.type == global::Bluetooth.BluetoothCommandType.QueryState)
            {
                byte[] rawPacket = new byte[21];
                // Takes the 21 bytes that follow the 3-byte header. ConstrainedCopy throws if
                // returnMsg is shorter than 24 bytes, and in that case neither the success flag
                // nor the unsubscribe call is reached.
                Array.ConstrainedCopy(e.returnMsg, 3, rawPacket, 0, rawPacket.Length);
                geminiQueryStateResponse.UpdateVariables(rawPacket);
                // Lets other code know that the query-state values were decoded and stored.
                successfullyExtractedData = true;
                progressBarValue(0);
            }

            unsubscribeBluetoothEvent();

        }

        /*******************Designer Methods***************************************/

        private void woMotionReportingRadioButton_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void fileToolStripMenuItem_Click(object sender, EventArgs e)
        {
                
        }

        private void relocationModeRadioButton_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void changeOfLocationModeRadioButton_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void wMotionReportingRadioButton_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void intervalOutsideCOLInMotion_NUD(object sender, KeyPressEventArgs e)
        {

        }

        private void intervalOutsideCOLAtRest_NUD(object sender, KeyPressEventArgs e)
        {

        }

        private void intervalInsideCOL_NUD(object sender, KeyPressEventArgs e)
        {

        }

        private void COLDeterminationInterval_NUD(object sender, KeyPressEventArgs e)
        {

        }

        private void dfuButton_Click(object sender, EventArgs e)
        {
            // Each row is cloned because a ListViewItem can belong to only one ListView at a time.
            // The DFU dialog gets separate copies, and the main list keeps its items.
            var myItems = new ArrayList();
      
            foreach(ListViewItem item in firmwareESNListView.Items)
            {
                myItems.Add(item.Clone());
                Console.WriteLine(item.ToString());
            }

            showDfuDialog(myItems);

        }

        private void firmwareESNListView_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void label6_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Stores the power action that matches the checkbox: checked means PowerOn, unchecked
        /// means PowerOff.
        /// </summary>
        private void powerOnOffCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            if (powerOnOffCheckbox.Checked == true)
            {
                powerOnOffCurrentOperation = Power_On_Off.PowerOn;
            }
            else
            {
                powerOnOffCurrentOperation = Power_On_Off.PowerOff;
            }
        }

        private void OptionsGroupBox_Enter(object sender, EventArgs e)
        {

        }

        private void geminiPanel_Paint(object sender, PaintEventArgs e)
        {

        }

        private void label7_Click(object sender, EventArgs e)
        {

        }

        private void beaconingOnOffCheckbox_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void label8_Click(object sender, EventArgs e)
        {

        }

        private void label8_Click_1(object sender, EventArgs e)
        {

        }

        private void label9_Click(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Formats a byte as two lowercase hex digits followed by a space, for example 10 becomes
        /// "0a " and 255 becomes "ff ".
        /// </summary>
        public string byteToHexString(byte byteUnit)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0:x2} ", byteUnit);
            return sb.ToString();
        }
        private void hysteresisValue_ValueChanged(object sender, EventArgs e)
        {
            // The control value is stored shifted left by two bits, and the cast keeps only the
            // low 8 bits. For example, 5 is stored as 20 (0x14), while 64 gives 256, which becomes
            // 0.
            geminiOperationalConfigParameters.Hysteresis = (byte)(Convert.ToUInt16(hysteresisValue.Value) << 2);
            Console.WriteLine("Hysteresis Value Shifted: " + byteToHexString(geminiOperationalConfigParameters.Hysteresis));
        }

        private void speedAndHeadingCheckbox_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// CheckedChanged fires both for the button being checked and for the one being unchecked,
        /// so the relabeling only runs for the newly checked button. A dry contact labels input 1's
        /// radio buttons by circuit state (Closed/Opened) in the state, interval and
        /// accumulate/count groups.
        /// </summary>
        private void dryContactRadioButtonInput1_CheckedChanged(object sender, EventArgs e)
        {
            if (dryContactRadioButtonInput1.Checked == true)
            {
                input1Type = Input1Type.Dry;
                input1ClosesRadioButton.Text = "Closed";
                input1IntervalClosedRadioButton.Text = "Closed";
                accumulateCountInput1ClosedRadioButton.Text = "Closed";
                input1IntervalOpenedRadioButton.Text = "Opened";
                input1OpensRadioButton.Text = "Opened";
                accumulateCountInput1OpenedRadioButton.Text = "Opened";
                input1IntervalLabel.Text = "Send message\nwhen circuit is:";
                label1.Text = "Send message\nwhen circuit is:";
                input1StateLabel.Text = "Send message\nwhen circuit is:";
            }
        }

        /// <summary>
        /// A wetted contact labels the same input 1 controls by voltage, using 3V as the boundary
        /// between the two states.
        /// </summary>
        private void wettedContactRadioButtonInput1_CheckedChanged(object sender, EventArgs e)
        {
            if (wettedContactRadioButtonInput1.Checked == true)
            {
                input1Type = Input1Type.Wet;
                input1ClosesRadioButton.Text = ">=3V";
                input1IntervalClosedRadioButton.Text = ">=3V";
                accumulateCountInput1ClosedRadioButton.Text = ">=3V";
                input1IntervalOpenedRadioButton.Text = "<3V";
                input1OpensRadioButton.Text = "<3V";
                accumulateCountInput1OpenedRadioButton.Text = "<3V";
                input1IntervalLabel.Text = "Send message\nwhen voltage:";
                label1.Text = "Send message\nwhen voltage:";
                input1StateLabel.Text = "Send message\nwhen voltage:";
            }
        }

        /// <summary>
        /// Same relabeling as for input 1, applied to input 2's controls and its input2Type
        /// setting.
        /// </summary>
        private void dryContactRadioBoxInput2_CheckedChanged(object sender, EventArgs e)
        {
            if (dryContactRadioBoxInput2.Checked == true)
            {
                input2Type = Input2Type.Dry;
                input2ClosesRadioButton.Text = "Closed";
                input2IntervalClosedRadioButton.Text = "Closed";
                accumulateCountInput2ClosedRadioButton.Text = "Closed";
                input2IntervalOpenedRadioButton.Text = "Opened";
                input2OpensRadioButton.Text = "Opened";
                accumulateCountInput2OpenedRadioButton.Text = "Opened";
                input2IntervalLabel.Text = "Send message\nwhen circuit is:";
                label2.Text = "Send message\nwhen circuit is:";
                input2StateLabel.Text = "Send message\nwhen circuit is:";
            }
        }

        /// <summary>
        /// Voltage-based labels for input 2, matching the wetted-contact relabeling done for input
        /// 1.
        /// </summary>
        private void wettedContactRadioButtonInput2_CheckedChanged(object sender, EventArgs e)
        {
            if (wettedContactRadioButtonInput2.Checked == true)
            {
                input2Type = Input2Type.Wet;
                input2ClosesRadioButton.Text = ">=3V";
                input2IntervalClosedRadioButton.Text = ">=3V";
                accumulateCountInput2ClosedRadioButton.Text = ">=3V";
                input2IntervalOpenedRadioButton.Text = "<3V";
                input2OpensRadioButton.Text = "<3V";
                accumulateCountInput2OpenedRadioButton.Text = "<3V";
                input2IntervalLabel.Text = "Send message\nwhen voltage:";
                label2.Text = "Send message\nwhen voltage:";
                input2StateLabel.Text = "Send message\nwhen voltage:";
            }
        }

        private void inputStateMessageGroupBox_Enter(object sender, EventArgs e)
        {

        }

        private void InputContactGroup_Enter(object sender, EventArgs e)
        {

        }

        private void label10_Click(object sender, EventArgs e)
        {

        }

        private void label11_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Builds a new modal password dialog on each call, pre-filled with input, and writes the
        /// box's text back into input once the dialog closes. The text is written back whatever the
        /// result, so the caller must check the returned DialogResult.
        /// </summary>
        DialogResult ShowInputDialog(ref string input)
        {
            System.Drawing.Size size = new System.Drawing.Size(300, 100);
            Form inputBox = new Form();
            inputBox.FormClosing += new FormClosingEventHandler(inputBoxClosing);
            inputBox.FormBorderStyle = FormBorderStyle.FixedDialog;
            inputBox.ClientSize = size;
            inputBox.Text = "Unlock Airfinder";

            // The form's single shared textBox is moved into each new dialog. Adding a control to
            // a new parent removes it from its previous one, and its text is overwritten from
            // input here.
            textBox.Size = new System.Drawing.Size(size.Width - 10, 23);
            textBox.Location = new System.Drawing.Point(5, 5);
            textBox.PasswordChar = '*';
            // The masked entry accepts at most 14 characters.
            textBox.MaxLength = 14;
            textBox.Text = input;
            inputBox.Controls.Add(textBox);

            Button okButton = new Button();
            // Setting DialogResult on the button makes a click close the modal dialog with OK,
            // after the button's own Click handler has run.
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.Text = "&OK";
            okButton.Location = new System.Drawing.Point(size.Width - 80 - 80, 39);
            okButton.Click += new EventHandler(okButtonAirFinder_Click);
            inputBox.Controls.Add(okButton);

            Button cancelButton = new Button();
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.Text = "&Cancel";
            cancelButton.Location = new System.Drawing.Point(size.Width - 80, 39);
            cancelButton.Click += new EventHandler(cancelButtonAirFinder_Click);
            inputBox.Controls.Add(cancelButton);

            // Enter triggers OK and Escape triggers Cancel through these two properties.
            inputBox.AcceptButton = okButton;
            inputBox.CancelButton = cancelButton;

            // ShowDialog blocks until the dialog closes, so textBox.Text is read only after the
            // user is done.
            DialogResult result = inputBox.ShowDialog();
            input = textBox.Text;
            return result;
        }

        /// <summary>
        /// Same as ShowInputDialog for the continuous-GPS unlock. It differs only in the title, the
        /// closing handler and the OK and Cancel click handlers, and it reuses the same shared
        /// textBox.
        /// </summary>
        DialogResult ShowInputDialogForGPS(ref string input)
        {
            System.Drawing.Size size = new System.Drawing.Size(300, 100);
            Form inputBox = new Form();
            inputBox.FormClosing += new FormClosingEventHandler(inputBoxClosingForGPS);
            inputBox.FormBorderStyle = FormBorderStyle.FixedDialog;
            inputBox.ClientSize = size;
            inputBox.Text = "Unlock Continuous GPS";

            textBox.Size = new System.Drawing.Size(size.Width - 10, 23);
            textBox.Location = new System.Drawing.Point(5, 5);
            textBox.PasswordChar = '*';
            textBox.MaxLength = 14;
            textBox.Text = input;
            inputBox.Controls.Add(textBox);

            Button okButton = new Button();
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.Text = "&OK";
            okButton.Location = new System.Drawing.Point(size.Width - 80 - 80, 39);
            // The GPS-specific OK handler runs on click, before DialogResult.OK closes the dialog.
            okButton.Click += new EventHandler(OkButtonForContinousGPS);
            inputBox.Controls.Add(okButton);

            Button cancelButton = new Button();
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.Text = "&Cancel";
            cancelButton.Location = new System.Drawing.Point(size.Width - 80, 39);
            cancelButton.Click += new EventHandler(cancelButtonContinousGPSMode_Click);
            inputBox.Controls.Add(cancelButton);

            inputBox.AcceptButton = okButton;
            inputBox.CancelButton = cancelButton;

            DialogResult result = inputBox.ShowDialog();
            input = textBox.Text;
            return result;
        }

        private void inputBoxClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                if (isAuthenticated == false)
                {
                }

            }

        }

        private void inputBoxClosingForGPS(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                if (isAuthenticatedForGPS == false)
                {
                }

            }

        }
    }
}
