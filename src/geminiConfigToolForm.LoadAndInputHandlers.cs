/*
 * Event handlers for the configuration form: start-up setup, dragging and minimizing the
 * borderless window, loading a dropped or start-up .gcfg4 file, menu actions, and keeping the
 * interval and input controls consistent with each other. Each interval handler turns its days,
 * hours and minutes controls into a total of minutes, using 1440 per day. It then enforces a
 * five-minute minimum and the required order between intervals, writing corrected values back into
 * the controls. Handlers that write to their own controls first detach themselves and attach again
 * afterwards, so those writes do not start them over. The loading, loadOrReset and
 * readyToShowError flags decide whether the user sees a warning, and the three input tab controls
 * are kept on the same tab index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;


namespace SMARTONEB
{
    public partial class geminiConfigToolForm : Form
    {
        //**********************************************************************
        void COLDeterminationInterval_NUD(Object sender, EventArgs e)
        {
            // The Position Check (determination) interval handler. It detaches itself and the
            // inside-COL handler from all six controls so the value corrections below do not start
            // either handler again.
            intervalInsideCOLDaysNUD.ValueChanged -=
                   new System.EventHandler(intervalInsideCOL_NUD);
            intervalInsideCOLHoursNUD.ValueChanged -=
                new System.EventHandler(intervalInsideCOL_NUD);
            intervalInsideCOLMinsNUD.ValueChanged -=
                new System.EventHandler(intervalInsideCOL_NUD);
            COLDeterminationIntervalDaysNUD.ValueChanged -=
                  new System.EventHandler(COLDeterminationInterval_NUD);
            COLDeterminationIntervalHoursNUD.ValueChanged -=
                new System.EventHandler(COLDeterminationInterval_NUD);
            COLDeterminationIntervalMinsNUD.ValueChanged -=
                new System.EventHandler(COLDeterminationInterval_NUD);
            
            // Only a change to the days control moves the limits. From one day upward, hours and
            // minutes are held at 0, so a whole-day interval cannot carry extra hours or minutes.
            if( sender.Equals(COLDeterminationIntervalDaysNUD) )
            {
                if(COLDeterminationIntervalDaysNUD.Value>=1)
                {
                    COLDeterminationIntervalHoursNUD.Maximum = 0;
                    COLDeterminationIntervalMinsNUD.Maximum = 0;
                }
                else
                {

                    COLDeterminationIntervalHoursNUD.Maximum = 23;
                    COLDeterminationIntervalMinsNUD.Maximum = 59;


                }
            }
            // Five minutes is the smallest interval accepted. For example, 0 days, 0 hours and 3
            // minutes becomes 0 days, 0 hours and 5 minutes.
            if (COLDeterminationIntervalDaysNUD.Value == 0 &&
               COLDeterminationIntervalHoursNUD.Value == 0 &&
                COLDeterminationIntervalMinsNUD.Value < 5)
            {
                COLDeterminationIntervalMinsNUD.Value = 5;
            }
            // Both totals are stored after the corrections above, so they hold the values that are
            // actually shown in the controls.
            last_COL_Determination_time_in_minutes =
              (COLDeterminationIntervalDaysNUD.Value * 24 * 60) + (COLDeterminationIntervalHoursNUD.Value * 60)
              + COLDeterminationIntervalMinsNUD.Value;
            last_COL_Interval_Inside_time_in_minutes =
                (intervalInsideCOLDaysNUD.Value * 24 * 60) + (intervalInsideCOLHoursNUD.Value * 60)
                + intervalInsideCOLMinsNUD.Value;

            // The handlers are attached again here, before the comparison below. The writes to the
            // determination controls further down therefore raise this handler again, and it runs
            // once more for each value that changes.
            intervalInsideCOLDaysNUD.ValueChanged +=
                   new System.EventHandler(intervalInsideCOL_NUD);
            intervalInsideCOLHoursNUD.ValueChanged +=
                new System.EventHandler(intervalInsideCOL_NUD);
            intervalInsideCOLMinsNUD.ValueChanged +=
                new System.EventHandler(intervalInsideCOL_NUD);
            COLDeterminationIntervalDaysNUD.ValueChanged +=
                  new System.EventHandler(COLDeterminationInterval_NUD);
            COLDeterminationIntervalHoursNUD.ValueChanged +=
                new System.EventHandler(COLDeterminationInterval_NUD);
            COLDeterminationIntervalMinsNUD.ValueChanged +=
                new System.EventHandler(COLDeterminationInterval_NUD);

            decimal minDetermination = (COLDeterminationIntervalDaysNUD.Value * 24 * 60) + (COLDeterminationIntervalHoursNUD.Value * 60)
             + COLDeterminationIntervalMinsNUD.Value;

            decimal minInterval = (intervalInsideCOLDaysNUD.Value * 24 * 60) + (intervalInsideCOLHoursNUD.Value * 60)
                    + intervalInsideCOLMinsNUD.Value;
            // For the comparison only, a zero total or a total above CONST_Int.MINUTE_DAY is
            // replaced by CONST_Int.MINUTE_DAY. The controls themselves are left as they are.
            if (minDetermination == 0 || minDetermination > CONST_Int.MINUTE_DAY)
            {
                minDetermination = CONST_Int.MINUTE_DAY;
            }
            // A Position Check interval longer than the inside-COL message interval is reset to
            // that interval. For example, 0 d 3 h 0 m (180) against 0 d 1 h 30 m (90) becomes 0 d
            // 1 h 30 m.
            if (minDetermination > minInterval)
            {
                minDetermination = (COLDeterminationIntervalDaysNUD.Value * 24 * 60) + (COLDeterminationIntervalHoursNUD.Value * 60)
            + COLDeterminationIntervalMinsNUD.Value;
                minInterval = (intervalInsideCOLDaysNUD.Value * 24 * 60) + (intervalInsideCOLHoursNUD.Value * 60)
                        + intervalInsideCOLMinsNUD.Value;
                // The pending message box is hidden and the form repainted before any new warning
                // is shown. During load or reset the warning is skipped, but the values are still
                // corrected.
                newMessageMessBox.Hide();
                this.Refresh();
                if (!loadOrReset)
                {
                    this.displayMessage("It is invalid to have the Position Check Interval larger "
                        + "than the Message Interval inside Change of Location Area.", "");
                }
                // Days are copied first, because the days value decides whether hours and minutes
                // may be above zero.
                COLDeterminationIntervalDaysNUD.Value = intervalInsideCOLDaysNUD.Value;



                // If a limit of 0 is still set from a whole-day value while the inside interval is
                // not zero, the 23 and 59 limits are restored so the hours and minutes copied next
                // fit inside them.
                if ((COLDeterminationIntervalHoursNUD.Maximum == 0 || COLDeterminationIntervalMinsNUD.Maximum == 0)
                    && (intervalInsideCOLDaysNUD.Value > 0 || intervalInsideCOLHoursNUD.Value > 0
                    || intervalInsideCOLMinsNUD.Value > 0))
                {
                    COLDeterminationIntervalHoursNUD.Maximum = 23;
                    COLDeterminationIntervalMinsNUD.Maximum = 59;
                }

                COLDeterminationIntervalHoursNUD.Value = intervalInsideCOLHoursNUD.Value;
                COLDeterminationIntervalMinsNUD.Value = intervalInsideCOLMinsNUD.Value;

            }
        }

        //**********************************************************************
        // When you select deviceTestingToolStripMenuItem, it will take you to
        // deviceTestingForm with the ESNs found.
        //**********************************************************************
        private void deviceTestingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With no ESNs listed, the user is told to refresh them and the testing form is not
            // opened.
            int nItems = firmwareESNListView.Items.Count;
            ListViewItem[] testingListViewArray;
            if( nItems == 0 )
            {
                using( myMessageBox mb = 
                           new myMessageBox("Please Refresh ESNs\n","Info",true) )
                {
                    mb.ShowDialog();
                }
                return;
            }

            // While the testing form is open, counter is reset, the timer is stopped and this form
            // is hidden. All three steps are undone after the modal dialog closes.
            counter = 0;
            TalteviaTimer.Stop();
            this.Hide();

            // The listed items are copied into a new array, which is then passed to the testing
            // form together with a reference to this form. The array holds the same ListViewItem
            // objects as the list view.
            testingListViewArray = new ListViewItem[nItems];
            firmwareESNListView.Items.CopyTo( testingListViewArray, 0 );

            using( deviceTestingForm test = 
                       new deviceTestingForm(testingListViewArray, this) )
            {
                test.ShowDialog();
            }
            Show();
            TalteviaTimer.Start();
        }

        //**********************************************************************
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
                // _shouldStop is set before the form is disposed. The load handler clears the same
                // flag at start-up.
                _shouldStop = true;
                Dispose();
        }

        //**********************************************************************
        private void Form_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicking the form's surface minimizes the window.
            this.WindowState = FormWindowState.Minimized;
        }

        //**********************************************************************
        private void Form_MouseDown(object sender, MouseEventArgs e)
        {
            // Starts a window drag. start_point is the press position in form coordinates, and it
            // is read by the mouse-move handler.
            drag = true;
            start_point = new Point(e.X, e.Y);
        }

        //**********************************************************************
        private void Form_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends the drag, so later mouse moves no longer move the window.
            drag = false;
        }

        //**********************************************************************
        private void Form_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves the window so the point first pressed stays under the cursor. For example,
            // pressing at (10,5) with the cursor now at screen (310,205) places the form at
            // (300,200).
            if (drag)
            {
                Point temp_point = new Point(e.X, e.Y); // Position in Form
                Point toScreen = this.PointToScreen(temp_point); // Position on screen
                Location = new Point(toScreen.X - start_point.X, toScreen.Y - start_point.Y);
            }
        }

        //**********************************************************************
        private void geminiConfigToolForm_Load(object sender, EventArgs e)
        {
            // Start-up sequence. loading stays true until the very end, which stops the GPS
            // consistency warning from appearing while defaults are being set.
            DisableProcessWindowsGhosting();
            loading = true;
            _shouldStop = false;
            modeOfOperation = Mode_Of_Operation.StandardWO;
            dryContactRadioButtonInput1.Checked = true;
            dryContactRadioBoxInput2.Checked = true;
            // Each helper message box is placed, shown and then hidden at once, so it starts out
            // hidden at its set position.
            toolMessageBox.Location = new Point(this.Location.X + this.Width,
             this.Location.Y + this.Height);

            toolMessageBox.Show();
            toolMessageBox.Hide();

            newMessageMessBox.Location =
                new Point((this.Location.X + this.Width) / 2, this.Location.Y + this.Height);
            newMessageMessBox.Show();
            newMessageMessBox.Hide();
            myWhiteMessageBox.Location =
                new Point((this.Location.X + this.Width) / 2, this.Location.Y + this.Height);
            // ***********************************white messagebox
            myWhiteMessageBox.Show();
            myWhiteMessageBox.Hide();
            // ***********************************
            this.Refresh();
            // Every parameter set is initialized before any control below is changed, because
            // later handlers may read them.
            geminiOperationalConfigParameters.initParameters();
            geminiMotionCOLParameters.initParameters();
            smartOneCMotionCOLParameters.initParameters();
            geminiAccumCountParameters.initParameters();
            smartOneCAccelerometerParameters.initParameters();
            smartOneSolarSpeedAndHeadingParameter.initParameters();
            cSmartOneCUserConfiguratioparameters.initParameters();
            smartOneSolarPowerOnOffParameter.initParameters();

            // ***********************************
            MineControl1.TabPages.Remove(insideSquareTabPage);
            // The in-square and motion settings tabs are always removed. The vibration pages are
            // taken out of all three linked tab controls, and only when the accumulate control
            // still has three pages, so the three controls keep matching tab counts.
            MineControl1.TabPages.Remove(motionSettingsTabPage);
            if (accumulateCountMessageTabControl.TabPages.Count == 3)
            {
                inputStateMessageTabControl.TabPages.Remove(inputStateMessageVibTabPage);
                inputMessageIntervalTabControl.TabPages.Remove(inputMessageIntervalVibTabPage);
                accumulateCountMessageTabControl.TabPages.Remove(accumulateCountMessageVibTabPage);
            }

            // An empty error log is created if it is missing. File.Create returns an open stream,
            // and Close releases it at once so the file is not held open.
            if (!File.Exists("C:/Taltevia/Files/Error.Log2"))
            {
                File.Create("C:/Taltevia/Files/Error.Log2").Close();
            }
            // The form is shown before the buttons get their first enter and leave calls, so they
            // are drawn in their normal, not-hovered look.
            Show();
            abortSearchButton.Location = refreshESNButton.Location;
            // Mouse enters window and highlights red button green
            this.Button_MouseEnter(redXButton, EventArgs.Empty);
            // Mouse leaves window and moves red button back
            this.Button_MouseLeave(redXButton, EventArgs.Empty);
            this.Button_MouseEnter(minimizeButton, EventArgs.Empty);
            this.Button_MouseLeave(minimizeButton, EventArgs.Empty);
            // Turns question mark button to green
            this.Button_MouseEnter(questionMarkButton, EventArgs.Empty);
            // Turns it back 
            this.Button_MouseLeave(questionMarkButton, EventArgs.Empty);
            
            insideSquareDistanceComboBox.Text = "meters";

            input1SendMessage_ComboBox.Text = "With GPS";
            input2SendMessage_ComboBox.Text = "With GPS";

            accumIntervalLabel.Text = "Message Interval for both Inputs:";

            // A width of -2 makes the column header fit its header text.
            COMSColumnHeader.Width = -2;

            // Default motion values for the form. These are the limits used by the COL
            // local-minimum controls.
            myGemFormVibSensorMotion = "12";
            myGemFormS1CMotion = "4";

            // COL Local Minimum Max parameters for the NUDS
            myGemFormVibMotion = 5;
            myGemFormLackingVibMotion = 5;
            myGemFormOneAxis = 2.8M;
            myGemFormOneAxisInt = 2;
            myGemFormOneAxisDec = 8;
            myGemFormTwoAxes = 2;
            myGemFormTwoAxesInt = 2;
            myGemFormTwoAxesDec =0;

            // The change-of-location panel is placed 20 pixels above the relocation panel, at the
            // same horizontal position.
            changeOfLocationMessagePanel.Location =
                new Point(relocationRecenteringMessagePanel.Location.X,
                    (relocationRecenteringMessagePanel.Location.Y - 20));
            leavingGeoRangeGroupBox.Size = new Size(578, 172);

            // Every time slot and its text entry start at 65535. GMT_TimesArray must be at least
            // as long as timeIntervalArray.
            for (int i = 0; i < timeIntervalArray.Length; i++)
            {
                timeIntervalArray[i] = 65535;
                GMT_TimesArray[i] = "65535";
            }

            // The at-rest interval defaults to 0 days, 12 hours and 0 minutes. It has to be set
            // before addButton_Click, which places the default in the list box.
            daysNUD.Value = 0;
            hoursNUD.Value = 12;
            minsNUD.Value = 0;

            addButton_Click(this, EventArgs.Empty);   // populate List Box with default value

            // A start-up file is rejected if it is a directory or if its name does not contain
            // ".gcfg4". Otherwise it is loaded the same way as a dropped file.
            if (fileName != null) // started with a file
            {
                FileInfo fileInfo = new FileInfo(fileName);
                if ((fileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
                {
                    // It is directory
                    System.Windows.Forms.MessageBox.Show("This is a directory.");
                }
                else if(!fileInfo.Name.Contains(".gcfg4"))
                {
                    System.Windows.Forms.MessageBox.Show("Wrong file type");
                }
                else
                {
                    handleDragedFile(fileInfo.FullName);

                } 
            }

            // The timer starts and loading is cleared only after all defaults and any start-up
            // file are in place.
            TalteviaTimer.Start();
            loading = false;
        }

        //**********************************************************
        void geminiConfigToolForm_DragEnter(object sender, 
                System.Windows.Forms.DragEventArgs e)
        {
          // Any drag carrying a file list is accepted as a move. Other data is refused.
          if( e.Data.GetDataPresent(DataFormats.FileDrop) )
              e.Effect = DragDropEffects.Move;
          else
              e.Effect = DragDropEffects.None;
        }

        //**********************************************************
        void geminiConfigToolForm_DragDrop(object sender, 
                    System.Windows.Forms.DragEventArgs e)
        {
          if( e.Data.GetDataPresent(DataFormats.FileDrop) )
          {
            string [] draggedFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
            // Only a single dropped path is processed. A drop of several files is refused with a
            // message.
            if (draggedFiles.Length > 1)
            {
                MessageBox.Show("Please Drag only one file into Application.");
                return;
            }

            // The path is tested for the directory attribute first, so a dropped folder is refused
            // before the name check.
            FileInfo fileInfo = new FileInfo(draggedFiles[0].ToString());
            if ((fileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
            {
                // It is directory
                MessageBox.Show("This is a directory.");
                return;
            }

            // The drop path accepts names containing ".gcfg4". The check matches anywhere in the
            // file name, not only at its end.
            if(!fileInfo.Name.Contains(".gcfg4"))
            {
                MessageBox.Show("Wrong file type");
                return;
            }
            handleDragedFile(fileInfo.FullName);
          }
       }

        //**********************************************************
        private void helpContentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A fixed placeholder message is shown, and no help content is loaded.
            System.Windows.Forms.MessageBox.Show("Marketing will add something later!",
                "Marketing will add something later!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

       
        //**********************************************************************
        private void inMotionInterval_NUD(Object sender, EventArgs e)
        {
            // The in-motion interval handler. It detaches itself from its three controls so the
            // corrections below do not start it again. It is attached again before the warnings
            // are shown.
            inMotionIntervalDaysNUD.ValueChanged -=
                 new System.EventHandler(inMotionInterval_NUD);
            inMotionIntervalHoursNUD.ValueChanged -=
                new System.EventHandler(inMotionInterval_NUD);
            inMotionIntervalMinsNUD.ValueChanged -=
                new System.EventHandler(inMotionInterval_NUD);
            decimal inputInterval;
            decimal inMotionInterval;
            try
            {
                // The in-motion check against the at-rest interval runs only when interval
                // messages are selected and the time interval list has at least one entry.
                if (intervalMessageRadioButton.Checked && timeIntervalListBox.Items.Count > 0)
                {
                    // In this comparison, a day counts as 24 * 60 = 1440 minutes. For example, 0
                    // days, 2 hours and 0 minutes is 120.
                    decimal inMoveInterval = inMotionIntervalDaysNUD.Value * 24 * 60 + inMotionIntervalHoursNUD.Value
                        * 60 + inMotionIntervalMinsNUD.Value;
                    decimal atRestInterval = daysNUD.Value * 24 * 60 + hoursNUD.Value * 60 + minsNUD.Value;
                    // An in-motion interval equal to or longer than a non-zero at-rest interval is
                    // set to one minute less than at-rest. For example, at rest 0 d 2 h 0 m (120)
                    // and in motion 180 becomes 119, which is 0 d 1 h 59 m.
                    if (atRestInterval <= inMoveInterval && atRestInterval > 0)
                    {
                        errorFlaggedInMotGrtThanAtRest = true;
                        if (atRestInterval > 0)
                            atRestInterval -= 1;
                        // The days value is the whole number of days in the reduced total. For
                        // example, 2880 − 1 = 2879 gives 1 day.
                        inMotionIntervalDaysNUD.Value = Math.Floor(atRestInterval / 24 / 60);
                        // Days are set first, and the hour and minute limits follow them. From one
                        // day up those limits are 0, so hours and minutes are held to them.
                        if (inMotionIntervalDaysNUD.Value >= 1)
                        {
                            inMotionIntervalHoursNUD.Maximum = 0;
                            inMotionIntervalMinsNUD.Maximum = 0;
                        }
                        else
                        {

                            inMotionIntervalHoursNUD.Maximum = 23;
                            inMotionIntervalMinsNUD.Maximum = 59;
                        }
                        // Hours and minutes are what is left after the days, capped at the limits
                        // just set. For 2879 minutes the limits are 0, so the result is 1 d 0 h 0
                        // m.
                        inMotionIntervalHoursNUD.Value = Math.Min(inMotionIntervalHoursNUD.Maximum, Math.Floor(
                            (atRestInterval - ((inMotionIntervalDaysNUD.Value) * 24 * 60)) / 60));
                        inMotionIntervalMinsNUD.Value = Math.Min(inMotionIntervalMinsNUD.Maximum, Math.Floor(
                            atRestInterval - (inMotionIntervalDaysNUD.Value * 24 * 60) -
                            (inMotionIntervalHoursNUD.Value * 60)));

                    }
                }
            }
            catch (System.Exception)
            {
            }
            // Only a change to the days control moves the hour and minute limits, as in the
            // Position Check handler.
            if( sender.Equals(inMotionIntervalDaysNUD) )
            {
                if (inMotionIntervalDaysNUD.Value >= 1)
                {
                    inMotionIntervalHoursNUD.Maximum = 0;
                    inMotionIntervalMinsNUD.Maximum = 0;
                }
                else
                {

                    inMotionIntervalHoursNUD.Maximum = 23;
                    inMotionIntervalMinsNUD.Maximum = 59;
                }
            }
            // Five minutes is the smallest in-motion interval. The write cannot start this handler
            // again, because the handler is detached at this point.
            if (inMotionIntervalDaysNUD.Value == 0 &&
               inMotionIntervalHoursNUD.Value == 0 &&
                inMotionIntervalMinsNUD.Value < 5)
            {
                inMotionIntervalMinsNUD.Value = 5;
            }

            // These totals also use 24 * 60 per day, the same as the comparison above.
            last_Regular_In_Motion_time_in_minutes =
                inMotionIntervalDaysNUD.Value * 24 * 60 + inMotionIntervalHoursNUD.Value * 60
                + inMotionIntervalMinsNUD.Value;
            last_Regular_At_Rest_time_in_minutes =
                daysNUD.Value * 24 * 60 + hoursNUD.Value * 60 + minsNUD.Value;

            inputInterval = (inputIntervalDaysNUD.Value * 60 * 24) + (inputIntervalHoursNUD.Value * 60)
                + (inputIntervalMinsNUD.Value);

            inMotionInterval = (inMotionIntervalDaysNUD.Value * 60 * 24) + (inMotionIntervalHoursNUD.Value * 60)
                + (inMotionIntervalMinsNUD.Value);

            // When any input or vibration interval message is enabled, the in-motion interval must
            // not be shorter than the input interval. For example, input 0 d 0 h 30 m against
            // in-motion 10 minutes sets in-motion to 0 d 0 h 30 m.
            if (input1Interval_EnabledCheckBox.Checked ||
                input2Interval_EnabledCheckBox.Checked ||
                vibInterval_EnabledCheckBox.Checked)
            {
                if (inMotionInterval < inputInterval)
                {
                    errorFlaggedInMotLessThanUndState = true;
                    logWrite.generalLogWriting("*101************************" +
                     "INVALID WARNING***********************************");

                    // Squash the UndState Interval to fix this issue.
                    inMotionIntervalDaysNUD.Value = inputIntervalDaysNUD.Value;
                    inMotionIntervalHoursNUD.Value = inputIntervalHoursNUD.Value;
                    inMotionIntervalMinsNUD.Value = inputIntervalMinsNUD.Value;
                }

            }


            inMotionIntervalDaysNUD.ValueChanged +=
                 new System.EventHandler(inMotionInterval_NUD);
            inMotionIntervalHoursNUD.ValueChanged +=
                new System.EventHandler(inMotionInterval_NUD);
            inMotionIntervalMinsNUD.ValueChanged +=
                new System.EventHandler(inMotionInterval_NUD);
            // Warnings appear only once readyToShowError is set. Only the at-rest flag is cleared
            // after it is shown; the undesired-state flag keeps its value here.
            if (readyToShowError)
            {
                if (errorFlaggedInMotLessThanUndState)
                {
                    this.displayMessage("It is invalid to have the In Motion Interval less than the Undesired State Interval.",
                        "Invalid Parameter Error");
                }
                if (errorFlaggedInMotGrtThanAtRest)
                {
                    this.displayMessage("It is invalid to have the In Motion Interval greater than or equal to the At Rest Interval.",
                        "Invalid Parameter Error");
                    errorFlaggedInMotGrtThanAtRest = false;

                }

            }
        }

        //**********************************************************************
        //Event Handler for Inmotion Message Enabled CheckBox
        //**********************************************************************
        private void inMotionMessageCheckBox_CheckedChanged(Object sender, EventArgs e)
        {
            // The panel follows the checkbox. Either way, the interval is reset to 0 days, 0 hours
            // and 10 minutes.
            inMotionMessagePanel.Enabled =
                inMotionMessageCheckBox.Checked;
            inMotionIntervalDaysNUD.Value = 0;
            inMotionIntervalHoursNUD.Value = 0;
            inMotionIntervalMinsNUD.Value = 10;
        }

        //**********************************************************************
        private void inputMessageIntervalTabControl_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // Keeps the three input tab controls on the same tab. Index 0 maps to 0, index 1 to 1,
            // and any other index, including −1 when no tab is selected, maps to 2.
            int nNewTab = inputMessageIntervalTabControl.SelectedIndex;

            if (nNewTab == 0)
            {
                // Setting another control's index may run that control's own sync handler, which
                // maps the same index back.
                inputStateMessageTabControl.SelectedIndex = 0;
                accumulateCountMessageTabControl.SelectedIndex = 0;
            }
            else if (nNewTab == 1)
            {
                inputStateMessageTabControl.SelectedIndex = 1;
                accumulateCountMessageTabControl.SelectedIndex = 1;
            }
            else
            {
                inputStateMessageTabControl.SelectedIndex = 2;
                accumulateCountMessageTabControl.SelectedIndex = 2;
            } 
        }

        //**********************************************************************
        private void inputStateMessageTabControl_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // Same mapping as the interval tab handler, started from the state-message tab
            // control.
            int nNewTab = inputStateMessageTabControl.SelectedIndex;

            if (nNewTab == 0)
            {
                inputMessageIntervalTabControl.SelectedIndex = 0;
                accumulateCountMessageTabControl.SelectedIndex = 0;
            }
            else if (nNewTab == 1)
            {
                inputMessageIntervalTabControl.SelectedIndex = 1;
                accumulateCountMessageTabControl.SelectedIndex = 1;
            }
            else
            {
                inputMessageIntervalTabControl.SelectedIndex = 2;
                accumulateCountMessageTabControl.SelectedIndex = 2;
            }
        }

        //**********************************************************************
        // GPS setting has to be identical for inputs, this is not ok:
        // Input1 && without GPS, input2 without GPS
        //**********************************************************************
        private void inputSendMessage_ComboBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // myComboBox is null if the sender is not a ComboBox. In that case none of the
            // branches below match, and only the detach and reattach steps run.
            ComboBox myComboBox = sender as ComboBox;

            // All three combo handlers are detached so the copying below does not start this
            // handler again.
            input1SendMessage_ComboBox.SelectedIndexChanged -=
                 new System.EventHandler(inputSendMessage_ComboBox_SelectedIndexChanged);
            input2SendMessage_ComboBox.SelectedIndexChanged -=
                new System.EventHandler(inputSendMessage_ComboBox_SelectedIndexChanged);
            vibSendMessage_ComboBox.SelectedIndexChanged -=
                new System.EventHandler(inputSendMessage_ComboBox_SelectedIndexChanged);

            // The warning applies when at least two change-state checkboxes are checked. It is
            // skipped while loading or during load or reset, and gps_error_shown_once limits it to
            // the first time.
            if ((input1ChangeState_EnabledCheckBox.Checked
                    && input2ChangeState_EnabledCheckBox.Checked)
                || (input1ChangeState_EnabledCheckBox.Checked
                    && vibChangeState_EnabledCheckBox.Checked)
                || (input2ChangeState_EnabledCheckBox.Checked
                    && vibChangeState_EnabledCheckBox.Checked))
            {
                if (!loading && !gps_error_shown_once)
                {
                    gps_error_shown_once = true;
                    if (!loadOrReset)
                        MessageBox.Show("Inputs must have same configuration for GPS setting!", "Info");

                }
            }

            // When the sender's change-state checkbox is checked, its GPS selection is copied to
            // the other two combos.
            if (myComboBox == input1SendMessage_ComboBox)
            {
                if (input1ChangeState_EnabledCheckBox.Checked)
                {
                    input2SendMessage_ComboBox.SelectedIndex =
                        input1SendMessage_ComboBox.SelectedIndex;
                    vibSendMessage_ComboBox.SelectedIndex =
                        input1SendMessage_ComboBox.SelectedIndex;
                }
            }
            else if (myComboBox == input2SendMessage_ComboBox)
            {
                if (input2ChangeState_EnabledCheckBox.Checked)
                {
                    input1SendMessage_ComboBox.SelectedIndex =
                        input2SendMessage_ComboBox.SelectedIndex;
                    // Vibration takes input 1's index, which was just set equal to input 2's.
                    vibSendMessage_ComboBox.SelectedIndex =
                        input1SendMessage_ComboBox.SelectedIndex;
                }
            }
            else if (myComboBox == vibSendMessage_ComboBox)
            {
                // The vibration combo is copied to the inputs only while its panel is visible and
                // its change-state box is checked.
                if (vibSendMessagePanel.Visible == true &&
                    vibChangeState_EnabledCheckBox.Checked)
                {
                    input1SendMessage_ComboBox.SelectedIndex =
                        vibSendMessage_ComboBox.SelectedIndex;
                    input2SendMessage_ComboBox.SelectedIndex =
                        vibSendMessage_ComboBox.SelectedIndex;
                }
            }


            input1SendMessage_ComboBox.SelectedIndexChanged +=
                new System.EventHandler(inputSendMessage_ComboBox_SelectedIndexChanged);
            input2SendMessage_ComboBox.SelectedIndexChanged +=
                new System.EventHandler(inputSendMessage_ComboBox_SelectedIndexChanged);
            vibSendMessage_ComboBox.SelectedIndexChanged +=
                new System.EventHandler(inputSendMessage_ComboBox_SelectedIndexChanged);
        }

        //**********************************************************************
        // ifInput1 changes state is activated - update Input1 user interface
        //**********************************************************************
        private void input1BothRadioButton_Click(Object sender, EventArgs e)
        {
            // Choosing "both" adds bold to both the opens and closes labels, keeping each label's
            // other style bits. The opens/closes handler resets them to Regular.
            input1OpensRadioButton.Font =
                new Font(input1OpensRadioButton.Font,
                         input1OpensRadioButton.Font.Style | FontStyle.Bold);
            input1ClosesRadioButton.Font =
                new Font(input1ClosesRadioButton.Font,
                         input1ClosesRadioButton.Font.Style | FontStyle.Bold);
        }

        //**********************************************************************
        // ifInput1 changes state is activated - update Input1 user interface
        //**********************************************************************
        private void input1ChangeState_EnabledCheckBox_CheckedChanged(Object sender,
                       EventArgs e)
        {
            // Time-of-day accumulation cannot be combined with state-change messages. The box is
            // unchecked with this handler detached, so unchecking it does not run this handler
            // again.
            if (TimeOfDay_CB.Checked)
            {
                if (!loadOrReset)
                {
                    MessageBox.Show("Accumulate Time of Day Messages cannot be combined " +
                                  "with\nUndesired State Message or State Change Message!", "Info",
                                  MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                input1ChangeState_EnabledCheckBox.CheckedChanged -= new System.EventHandler(input1ChangeState_EnabledCheckBox_CheckedChanged);
                input1ChangeState_EnabledCheckBox.Checked = false;
                input1ChangeState_EnabledCheckBox.CheckedChanged += new System.EventHandler(input1ChangeState_EnabledCheckBox_CheckedChanged);
            }
            else
            {
                // Unchecking the box returns input 1 to "both", with bold labels, and disables its
                // panel. The change-state and interval options exclude each other, so only one of
                // the two checkboxes is usable at a time.
                if (!input1ChangeState_EnabledCheckBox.Checked)
                {
                    input1BothRadioButton_Click(this, EventArgs.Empty);
                    input1BothRadioButton.Checked = true;
                    input1Panel.Enabled = false;
                    input1Interval_EnabledCheckBox.Enabled = true;
                }
                else
                {
                    input1Panel.Enabled = true;
                    input1Interval_EnabledCheckBox.Enabled = false;
                    // Turning on state change also disables the shared interval-while panel.
                    InputIntervalWhilePanel.Enabled = false;
                }
            }
            
           
        }

        //**********************************************************************
        // ifInput1 changes state is activated - update Input1 user interface
        //**********************************************************************
        private void input1OpensClosesRadioButton_Click(Object sender, EventArgs e)
        {
            // Selecting opens or closes clears the bold that "both" applied.
            input1OpensRadioButton.Font =
                new Font(input1OpensRadioButton.Font, FontStyle.Regular);
            input1ClosesRadioButton.Font =
                new Font(input1ClosesRadioButton.Font, FontStyle.Regular);
        }

        //**********************************************************************
        // When input1 interval checkbox is pressed
        //**********************************************************************
        private void input1SendMessage_EnabledCheckBox_CheckedChanged(Object sender,
                    EventArgs e)
        {
            // The same time-of-day guard as above, applied to input 1's interval checkbox, with
            // this handler detached while the box is unchecked.
            if (TimeOfDay_CB.Checked)
            {
                if (!loadOrReset)
                {
                    MessageBox.Show("Accumulate Time of Day Messages cannot be combined " +
                                  "with\nUndesired State Message or State Change Message!", "Info",
                                  MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                input1Interval_EnabledCheckBox.CheckedChanged -= new System.EventHandler(
                                   input1SendMessage_EnabledCheckBox_CheckedChanged);
                input1Interval_EnabledCheckBox.Checked = false;
                input1Interval_EnabledCheckBox.CheckedChanged += new System.EventHandler(
                                   input1SendMessage_EnabledCheckBox_CheckedChanged);
            }
            else
            {
                if (!input1Interval_EnabledCheckBox.Checked)
                {
                    // Unchecking resets input 1 to the closed choice. The shared interval-while
                    // panel is disabled only if neither input 2 nor the vibration interval still
                    // uses it.
                    input1IntervalClosedRadioButton.Checked = true;
                    input1SendMessagePanel.Enabled = false;
                    if (!input2Interval_EnabledCheckBox.Checked && !vibInterval_EnabledCheckBox.Checked)
                    {
                        InputIntervalWhilePanel.Enabled = false;
                    }
                    input1ChangeState_EnabledCheckBox.Enabled = true;
                }
                else
                {
                    // Enabling the interval opens its panel and the shared panel, and locks out
                    // input 1's change-state box.
                    input1SendMessagePanel.Enabled = true;
                    InputIntervalWhilePanel.Enabled = true;
                    input1ChangeState_EnabledCheckBox.Enabled = false;
                }
            }
        }

        //**********************************************************************
        // ifInput2 changes state is activated - update Input2 user interface
        //**********************************************************************
        private void input2BothRadioButton_Click(Object sender, EventArgs e)
        {
            // The input 2 version of the bold "both" style. The input 2 opens/closes handler
            // clears it.
            input2OpensRadioButton.Font =
                new Font(input2OpensRadioButton.Font,
                         input2OpensRadioButton.Font.Style | FontStyle.Bold);
            input2ClosesRadioButton.Font =
                new Font(input2ClosesRadioButton.Font,
                         input2ClosesRadioButton.Font.Style | FontStyle.Bold);
        }

        //**********************************************************************
        // ifInput2 changes state is activated - update Input2 user interface
        //**********************************************************************
        private void input2ChangeState_EnabledCheckBox_CheckedChanged(Object sender,
                       EventArgs e)
        {
            // The time-of-day guard for input 2's change-state box. The box is unchecked with this
            // handler detached so it does not run again.
            if (TimeOfDay_CB.Checked)
            {
                if (!loadOrReset)
                {
                    MessageBox.Show("Accumulate Time of Day Messages cannot be combined " +
                                  "with\nUndesired State Message or State Change Message!", "Info",
                                  MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                input2ChangeState_EnabledCheckBox.CheckedChanged -= new System.EventHandler(input2ChangeState_EnabledCheckBox_CheckedChanged);
                input2ChangeState_EnabledCheckBox.Checked = false;
                input2ChangeState_EnabledCheckBox.CheckedChanged += new System.EventHandler(input2ChangeState_EnabledCheckBox_CheckedChanged);
            }
            else
            {
                // Unchecking returns input 2 to "both" and disables its panel. Checking locks out
                // input 2's interval box and the shared interval panel.
                if (!input2ChangeState_EnabledCheckBox.Checked)
                {
                    input2BothRadioButton_Click(this, EventArgs.Empty);
                    input2BothRadioButton.Checked = true;
                    input2Panel.Enabled = false;
                    input2Interval_EnabledCheckBox.Enabled = true;
                }
                else
                {
                    input2Panel.Enabled = true;
                    input2Interval_EnabledCheckBox.Enabled = false;
                    InputIntervalWhilePanel.Enabled = false;
                }
            }
        }

        //**********************************************************************
        // ifInput2 changes state is activated - update Input2 user interface
        //**********************************************************************
        private void input2OpensClosesRadioButton_Click(Object sender, EventArgs e)
        {
            // Selecting opens or closes on input 2 clears the bold that "both" applied.
            input2OpensRadioButton.Font =
                new Font(input2OpensRadioButton.Font, FontStyle.Regular);
            input2ClosesRadioButton.Font =
                new Font(input2ClosesRadioButton.Font, FontStyle.Regular);
        }

        //**********************************************************************
        // When input2 interval checkbox is pressed
        //**********************************************************************
        private void input2SendMessage_EnabledCheckBox_CheckedChanged(Object sender,
                    EventArgs e)
        {
            // The time-of-day guard for input 2's interval checkbox, with this handler detached
            // while the box is unchecked.
            if (TimeOfDay_CB.Checked)
            {
                if (!loadOrReset)
                {
                    MessageBox.Show("Accumulate Time of Day Messages cannot be combined " +
                                  "with\nUndesired State Message or State Change Message!", "Info",
                                  MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                input2Interval_EnabledCheckBox.CheckedChanged -= new System.EventHandler(
                                   input2SendMessage_EnabledCheckBox_CheckedChanged);
                input2Interval_EnabledCheckBox.Checked = false;
                input2Interval_EnabledCheckBox.CheckedChanged += new System.EventHandler(
                                   input2SendMessage_EnabledCheckBox_CheckedChanged);
            }
            else
            {
                // Unchecking resets input 2 to closed. The shared panel stays enabled while input
                // 1 or the vibration interval is still checked.
                if (!input2Interval_EnabledCheckBox.Checked)
                {
                    input2IntervalClosedRadioButton.Checked = true;
                    input2SendMessagePanel.Enabled = false;
                    if (!input1Interval_EnabledCheckBox.Checked && !vibInterval_EnabledCheckBox.Checked)
                    {
                        InputIntervalWhilePanel.Enabled = false;
                    }
                    input2ChangeState_EnabledCheckBox.Enabled = true;
                }
                else
                {
                    // Enabling input 2's interval opens both panels and disables its change-state
                    // box, keeping the two options exclusive.
                    input2SendMessagePanel.Enabled = true;
                    InputIntervalWhilePanel.Enabled = true;
                    input2ChangeState_EnabledCheckBox.Enabled = false;
                }
            }
        }
    }
}
