/*
 * Event handlers of the main configuration form for several areas: the accumulate and count
 * message settings, the list of reporting times, tab navigation, button hover effects and the
 * switch to change-of-location mode. The accumulate and count checkboxes for input 1, input 2 and
 * vibration each enable their own panels, and together they decide whether the shared
 * message-interval panel is on. addButton_Click and clearButton_Click share timeIntervalArray,
 * GMT_TimesArray and timeIntervalArrayIndex with the list box; slots holding 65535 mark empty
 * entries. Handlers that rewrite NUD values detach ValueChanged handlers first, so those writes
 * don't run the handlers.
 */
using System;
using System.Resources;
using System.Windows.Forms;

namespace SMARTONEB
{
    partial class geminiConfigToolForm
    {

        /// <summary>
        /// Detaches the shared ValueChanged handlers from the days, hours and minutes NUDs of the
        /// four interval groups, so values can be set in code without those handlers running.
        /// Removing a handler that is not attached does nothing, but turnONButtonInterrupts adds
        /// one subscription per call. The two must therefore be called in matching pairs, or a
        /// handler will run more than once per change.
        /// </summary>
        private void turnOFFButtonInterrupts()
        {
            intervalOutsideCOLInMotionDaysNUD.ValueChanged -= new System.EventHandler(intervalOutsideCOLInMotion_NUD);
            intervalOutsideCOLInMotionHoursNUD.ValueChanged -= new System.EventHandler(intervalOutsideCOLInMotion_NUD);
            intervalOutsideCOLInMotionMinsNUD.ValueChanged -= new System.EventHandler(intervalOutsideCOLInMotion_NUD);
            intervalInsideCOLDaysNUD.ValueChanged -= new System.EventHandler(intervalInsideCOL_NUD);
            intervalInsideCOLHoursNUD.ValueChanged -= new System.EventHandler(intervalInsideCOL_NUD);
            intervalInsideCOLMinsNUD.ValueChanged -= new System.EventHandler(intervalInsideCOL_NUD);
            intervalOutsideCOLAtRestDaysNUD.ValueChanged -= new System.EventHandler(intervalOutsideCOLAtRest_NUD);
            intervalOutsideCOLAtRestHoursNUD.ValueChanged -= new System.EventHandler(intervalOutsideCOLAtRest_NUD);
            intervalOutsideCOLAtRestMinsNUD.ValueChanged -= new System.EventHandler(intervalOutsideCOLAtRest_NUD);
            COLDeterminationIntervalDaysNUD.ValueChanged -= new System.EventHandler(COLDeterminationInterval_NUD);
            COLDeterminationIntervalHoursNUD.ValueChanged -= new System.EventHandler(COLDeterminationInterval_NUD);
            COLDeterminationIntervalMinsNUD.ValueChanged -= new System.EventHandler(COLDeterminationInterval_NUD);
        }

        /// <summary>
        /// Re-attaches the same twelve handlers; every call adds another subscription, so call it
        /// once after each turnOFFButtonInterrupts.
        /// </summary>
        private void turnONButtonInterrupts()
        {
            intervalOutsideCOLInMotionDaysNUD.ValueChanged += new System.EventHandler(intervalOutsideCOLInMotion_NUD);
            intervalOutsideCOLInMotionHoursNUD.ValueChanged += new System.EventHandler(intervalOutsideCOLInMotion_NUD);
            intervalOutsideCOLInMotionMinsNUD.ValueChanged += new System.EventHandler(intervalOutsideCOLInMotion_NUD);
            intervalInsideCOLDaysNUD.ValueChanged += new System.EventHandler(intervalInsideCOL_NUD);
            intervalInsideCOLHoursNUD.ValueChanged += new System.EventHandler(intervalInsideCOL_NUD);
            intervalInsideCOLMinsNUD.ValueChanged += new System.EventHandler(intervalInsideCOL_NUD);
            intervalOutsideCOLAtRestDaysNUD.ValueChanged += new System.EventHandler(intervalOutsideCOLAtRest_NUD);
            intervalOutsideCOLAtRestHoursNUD.ValueChanged += new System.EventHandler(intervalOutsideCOLAtRest_NUD);
            intervalOutsideCOLAtRestMinsNUD.ValueChanged += new System.EventHandler(intervalOutsideCOLAtRest_NUD);
            COLDeterminationIntervalDaysNUD.ValueChanged += new System.EventHandler(COLDeterminationInterval_NUD);
            COLDeterminationIntervalHoursNUD.ValueChanged += new System.EventHandler(COLDeterminationInterval_NUD);
            COLDeterminationIntervalMinsNUD.ValueChanged += new System.EventHandler(COLDeterminationInterval_NUD);
        }

        private void abortSearchButton_Click(object sender, System.EventArgs e)
        {
            // A serial search is stopped only by raising _shouldStop. The one-second Sleep runs on
            // the UI thread under a wait cursor, and the cursor is not restored here.
            if (serialPortRadioButton.Checked)
            {
                this._shouldStop = true;
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                System.Threading.Thread.Sleep(1000);
            }
            else if (bluetoothRadioButton.Checked)
            {
                this.cancelBluetoothScan();
            }
            // Both connection choices are re-enabled whichever branch ran, including when neither
            // radio button was checked.
            setConnectByBluetoothRadioButton(true);
            setConnectBySerialRadioButton(true);
        }

        private void aboutTalteviaToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The using block disposes the about box once its modal dialog returns.
            using (AboutBox1 box = new AboutBox1())
            {
                box.ShowDialog();
            }
        }

        private void accumCountMessageIntervalCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // The panel follows the checkbox; turning the interval off also clears and disables
            // the time-of-day option.
            this.accumCountMessageIntervalPanel.Enabled = this.accumCountMessageIntervalCheckBox.Checked;
            if (!this.accumCountMessageIntervalCheckBox.Checked)
            {
                this.TimeOfDay_CB.Checked = false;
                this.TimeOfDay_CB.Enabled = false;
            }
            else
            {
                this.TimeOfDay_CB.Enabled = true;
            }
            // Every toggle, on or off, resets the interval to 7 days, 0 hours, 0 minutes,
            // discarding the previous entry.
            this.accumulateCountDaysNUD.Value = new decimal(7);
            this.accumulateCountHoursNUD.Value = decimal.Zero;
            this.accumulateCountMinsNUD.Value = decimal.Zero;
        }

        /// <summary>
        /// Keeps the accumulate interval within limits: from 45 days upward the hours and minutes
        /// are held at zero, and a total under 35 minutes is raised to 35.
        /// </summary>
        private void accumulateCount_NUD(object sender, System.EventArgs e)
        {
            // Only the minutes NUD is detached, because it is the one this handler writes; without
            // this, setting it to 35 would call the handler again.
            this.accumulateCountMinsNUD.ValueChanged -= new System.EventHandler(this.accumulateCount_NUD);
            if (sender.Equals(this.accumulateCountDaysNUD))
            {
                // Lowering Maximum below the current Value makes NumericUpDown clamp the value, so
                // 45 days and 10 hours becomes 45 days and 0 hours.
                if (this.accumulateCountDaysNUD.Value >= new decimal(45))
                {
                    this.accumulateCountHoursNUD.Maximum = 0m;
                    this.accumulateCountMinsNUD.Maximum = 0m;
                }
                else
                {
                    this.accumulateCountHoursNUD.Maximum = 23m;
                    this.accumulateCountMinsNUD.Maximum = 59m;
                }
            }
            // The 35-minute floor is tested only when days and hours are both zero: 0 d 0 h 20 m
            // becomes 0 d 0 h 35 m, while 0 d 1 h 0 m is left alone.
            if (this.accumulateCountDaysNUD.Value == decimal.Zero && (this.accumulateCountHoursNUD.Value == decimal.Zero && this.accumulateCountMinsNUD.Value < new decimal(35)))
            {
                this.accumulateCountMinsNUD.Value = new decimal(35);
            }
            this.accumulateCountMinsNUD.ValueChanged += new System.EventHandler(this.accumulateCount_NUD);
        }

        /// <summary>
        /// Handles the accumulate and count options of input 1 together; an unchecked option has
        /// its value zeroed and its NUD and label disabled.
        /// </summary>
        private void accumulateCountMessageInput1CheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!this.accumulateInput1CheckBox.Checked)
            {
                this.input1AccumHoursNUD.Value = decimal.Zero;
            }
            this.input1AccumHoursNUD.Enabled = this.accumHoursInput1Label.Enabled = this.accumulateInput1CheckBox.Checked;
            if (!this.countInput1CheckBox.Checked)
            {
                this.input1CountEventsNUD.Value = decimal.Zero;
            }
            this.input1CountEventsNUD.Enabled = this.countEventsInput1Label.Enabled = this.countInput1CheckBox.Checked;
            // With both input 1 options off, the closed-state radio button is selected and the
            // input's panels are disabled. The shared interval is turned off only when input 2 and
            // vibration are off too.
            if (!this.accumulateInput1CheckBox.Checked && !this.countInput1CheckBox.Checked)
            {
                this.accumulateCountInput1ClosedRadioButton.Checked = true;
                this.accumulateCountMessageInput1Panel.Enabled = false;
                this.accumulateCountInput1SendPanel.Enabled = false;
                if (!this.accumulateInput2CheckBox.Checked && !this.countInput2CheckBox.Checked && !this.accumulateCountVibrationCheckBox.Checked)
                {
                    this.accumCountMessageIntervalCheckBox.Checked = false;
                    this.accumulateCountMessageIntervalPanel.Enabled = false;
                    return;
                }
            }
            else
            {
                this.accumulateCountMessageInput1Panel.Enabled = true;
                this.accumulateCountInput1SendPanel.Enabled = true;
                // Turning the shared interval panel back on also checks
                // accumCountMessageIntervalCheckBox, which raises its CheckedChanged event when
                // the box was unchecked.
                if (!this.accumulateCountMessageIntervalPanel.Enabled)
                {
                    this.accumulateCountMessageIntervalPanel.Enabled = true;
                    this.accumCountMessageIntervalCheckBox.Checked = true;
                }
            }
        }

        /// <summary>
        /// Same rules as the input 1 handler, applied to input 2; the shared interval is turned off
        /// only when the input 1 and vibration options are also off.
        /// </summary>
        private void accumulateCountMessageInput2CheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!this.accumulateInput2CheckBox.Checked)
            {
                this.input2AccumHoursNUD.Value = decimal.Zero;
            }
            if (this.accumulateInput2CheckBox.Checked)
            {
                this.accumHoursInput2Label.Enabled = true;
                this.input2AccumHoursNUD.Enabled = true;
            }
            else
            {
                this.accumHoursInput2Label.Enabled = false;
                this.input2AccumHoursNUD.Enabled = false;
            }
            if (!this.countInput2CheckBox.Checked)
            {
                this.input2CountEventsNUD.Value = decimal.Zero;
            }
            this.input2CountEventsNUD.Enabled = this.countEventsInput2Label.Enabled = this.countInput2CheckBox.Checked;
            if (!this.accumulateInput2CheckBox.Checked && !this.countInput2CheckBox.Checked)
            {
                this.accumulateCountInput2ClosedRadioButton.Checked = true;
                this.accumulateCountMessageInput2Panel.Enabled = false;
                this.accumulateCountInput2SendPanel.Enabled = false;
                if (!this.accumulateInput1CheckBox.Checked && !this.countInput1CheckBox.Checked && !this.accumulateCountVibrationCheckBox.Checked)
                {
                    this.accumCountMessageIntervalCheckBox.Checked = false;
                    this.accumulateCountMessageIntervalPanel.Enabled = false;
                    return;
                }
            }
            else
            {
                this.accumulateCountMessageInput2Panel.Enabled = true;
                this.accumulateCountInput2SendPanel.Enabled = true;
                if (!this.accumulateCountMessageIntervalPanel.Enabled)
                {
                    this.accumulateCountMessageIntervalPanel.Enabled = true;
                    this.accumCountMessageIntervalCheckBox.Checked = true;
                }
            }
        }

        /// <summary>
        /// Keeps the input-state and message-interval tab controls on the same input as the
        /// accumulate/count tab. tabControlContact follows for indices 0 and 1 only, and indices
        /// above 2 change nothing.
        /// </summary>
        private void accumulateCountMessageInputTabControl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int selectedIndex = this.accumulateCountMessageTabControl.SelectedIndex;
            if (selectedIndex == 0)
            {
                this.inputStateMessageTabControl.SelectedIndex = 0;
                this.inputMessageIntervalTabControl.SelectedIndex = 0;
                this.tabControlContact.SelectedIndex = 0;
                return;
            }
            if (selectedIndex == 1)
            {
                this.inputStateMessageTabControl.SelectedIndex = 1;
                this.inputMessageIntervalTabControl.SelectedIndex = 1;
                this.tabControlContact.SelectedIndex = 1;
                return;
            }
            // Index 2 is the vibration page that changeOfLocationModeRadioButton_Click inserts at
            // position 2 in these tab controls.
            if (selectedIndex == 2)
            {
                this.inputStateMessageTabControl.SelectedIndex = 2;
                this.inputMessageIntervalTabControl.SelectedIndex = 2;
            }
        }

        /// <summary>
        /// The contact tab drives the two other tab controls only for its first two pages.
        /// </summary>
        private void tabControlContactTabControl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int selectedIndex = this.tabControlContact.SelectedIndex;
            if (selectedIndex == 0)
            {
                this.inputStateMessageTabControl.SelectedIndex = 0;
                this.inputMessageIntervalTabControl.SelectedIndex = 0;
                return;
            }
            if (selectedIndex == 1)
            {
                this.inputStateMessageTabControl.SelectedIndex = 1;
                this.inputMessageIntervalTabControl.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Vibration counterpart of the input handlers. Unchecking zeros the accumulated hours,
        /// selects the SOV radio button and turns the shared interval off when all four input
        /// options are also off; checking re-enables a disabled interval panel.
        /// </summary>
        private void accumulateCountMessageVibrationCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            this.accumulateCountVibrationSendPanel.Enabled = this.accumulateCountVibrationCheckBox.Checked;
            this.accumulateHoursRadioButtonPanel.Enabled = this.accumulateCountVibrationCheckBox.Checked;
            if (!this.accumulateCountVibrationCheckBox.Checked)
            {
                this.vibrationAccumHoursNUD.Value = decimal.Zero;
                this.accumulateCountVibSOVRadioButton.Checked = true;
                if (!this.accumulateInput2CheckBox.Checked && !this.countInput2CheckBox.Checked && !this.countInput1CheckBox.Checked && !this.accumulateInput1CheckBox.Checked)
                {
                    this.accumCountMessageIntervalCheckBox.Checked = false;
                    this.accumulateCountMessageIntervalPanel.Enabled = false;
                    return;
                }
            }
            else if (!this.accumulateCountMessageIntervalPanel.Enabled && this.accumulateCountVibrationCheckBox.Checked)
            {
                this.accumulateCountMessageIntervalPanel.Enabled = true;
                this.accumCountMessageIntervalCheckBox.Checked = true;
            }
        }

        /// <summary>
        /// Adds the days/hours/minutes entry as a message interval, or as a time of day converted
        /// to GMT when timesOfDayMessageRadioButton is checked. The entry must be at least 35
        /// minutes from every stored time. At most one interval or twelve times of day are accepted
        /// before the inputs are disabled.
        /// </summary>
        private void addButton_Click(object sender, System.EventArgs e)
        {
            decimal enteredMinutes = 0M;
            // The UTC offset for the current moment, in minutes; both TimeSpan parts share its
            // sign, so UTC-05:30 gives -300 + -30 = -330.
            decimal gmtOffSetHoursInMin = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours * 60;
            decimal gmtOffSetMin = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Minutes;
            decimal gmtOffSetTotalMin = gmtOffSetHoursInMin + gmtOffSetMin;
            // For example, 1 day, 2 hours, 5 minutes gives 1440 + 120 + 5 = 1565.
            enteredMinutes = ((this.daysNUD.Value * 24 * 60) + (this.hoursNUD.Value * 60)) + this.minsNUD.Value;
            try
            {
                if (this.modeOfOperation == Mode_Of_Operation.Motion)
                {
                    // In motion mode the in-motion interval must stay shorter than the at-rest
                    // interval being added.
                    if (this.intervalMessageRadioButton.Checked == true)
                    {
                        decimal inMotionMinutes = (this.inMotionIntervalDaysNUD.Value * 24 * 60) + (this.inMotionIntervalHoursNUD.Value * 60) + this.inMotionIntervalMinsNUD.Value;
                        // The in-motion handlers are detached while their values are rewritten
                        // below, and re-attached afterwards.
                        this.inMotionIntervalDaysNUD.ValueChanged -= new System.EventHandler(this.inMotionInterval_NUD);
                        this.inMotionIntervalHoursNUD.ValueChanged -= new System.EventHandler(this.inMotionInterval_NUD);
                        this.inMotionIntervalMinsNUD.ValueChanged -= new System.EventHandler(this.inMotionInterval_NUD);
                        // A conflict pulls the in-motion interval down to one minute below the
                        // entry: at rest 60 and in motion 90 becomes 59, that is 0 days, 0 hours,
                        // 59 minutes. A zero entry never triggers it.
                        if (enteredMinutes <= inMotionMinutes && enteredMinutes > 0)
                        {
                            this.displayMessage("It is invalid to have the In Motion Interval greater than or equal to the At Rest Interval.", "Invalid Settings Error");
                            errorFlaggedInMotGrtThanAtRest = true; //set flag showing error happened
                            if (enteredMinutes > 0)
                                enteredMinutes = enteredMinutes - 1;
                            inMotionIntervalDaysNUD.Value = Math.Floor(enteredMinutes / 24 / 60);
                            // Once days reach 1, the hours and minutes are held at zero. So an
                            // entry of 2 days (2880) against 3000 in motion gives 2879, stored as
                            // exactly 1 day.
                            if (inMotionIntervalDaysNUD.Value >= 1)
                            {
                                inMotionIntervalHoursNUD.Maximum = 0m;
                                inMotionIntervalMinsNUD.Maximum = 0m;
                            }
                            else
                            {
                                inMotionIntervalHoursNUD.Maximum = 23m;
                                inMotionIntervalMinsNUD.Maximum = 59m;
                            }
                            inMotionIntervalHoursNUD.Value = Math.Min(inMotionIntervalHoursNUD.Maximum, Math.Floor((enteredMinutes - (this.inMotionIntervalDaysNUD.Value * 24 * 60)) / 60));
                            inMotionIntervalMinsNUD.Value = Math.Min(inMotionIntervalMinsNUD.Maximum, Math.Floor(enteredMinutes - (this.inMotionIntervalDaysNUD.Value * 24 * 60) - (inMotionIntervalHoursNUD.Value * 60)));
                        }
                        // Recorded after any correction, so it holds the in-motion interval that
                        // was actually kept.
                        last_Regular_In_Motion_time_in_minutes = (this.inMotionIntervalDaysNUD.Value * 24 * 60) + (this.inMotionIntervalHoursNUD.Value * 60) + this.inMotionIntervalMinsNUD.Value;
                        this.inMotionIntervalDaysNUD.ValueChanged += new System.EventHandler(this.inMotionInterval_NUD);
                        this.inMotionIntervalHoursNUD.ValueChanged += new System.EventHandler(this.inMotionInterval_NUD);
                        this.inMotionIntervalMinsNUD.ValueChanged += new System.EventHandler(this.inMotionInterval_NUD);
                    }
                }
                // When readyToShowError is set, a flagged conflict is reported once more under
                // another title and the flag is cleared; otherwise the flag stays raised for a
                // later call.
                if (readyToShowError)
                {
                    if (errorFlaggedInMotGrtThanAtRest)
                    {
                        this.displayMessage("It is invalid to have the In Motion Interval greater than or equal to the At Rest Interval.", "Invalid Parameter Error");
                    }
                    errorFlaggedInMotGrtThanAtRest = false;
                }
            }
            catch (Exception)
            {
            }
            // Hidden before validation, so it stays hidden even when the entry is rejected below;
            // clearButton_Click shows it again.
            this.messageListBox.Visible = false;
            if (!this.timesOfDayMessageRadioButton.Checked)
            {
                ushort[] timeIntervalArray = this.timeIntervalArray;
                // Rejects an entry that equals a stored one or lies within 35 minutes of it: with
                // 60 stored, 80 is refused and 60 reports a duplicate. Slots holding 65535 after
                // clearButton_Click are compared too.
                for (int i = 0; i < timeIntervalArray.Length; i++)
                {
                    ushort time = timeIntervalArray[i];
                    if (Math.Abs((int)(enteredMinutes - time)) < 35 && Math.Abs((int)(enteredMinutes - time)) > 0)
                    {
                        this.displayMessage("Minimum Interval is 35 minutes!", "Info");
                        return;
                    }
                    if (Math.Abs((int)(enteredMinutes - time)) == 0)
                    {
                        this.displayMessage("You already have this time!", "Info");
                        return;
                    }
                }
                // Values below 10 get a leading zero, so 5 shows as "05"; values of 100 or more
                // keep all their digits.
                if (this.daysNUD.Value < 10)
                {
                    days = "0" + this.daysNUD.Value;
                }
                else
                {
                    days = this.daysNUD.Value.ToString();
                }
                if (this.hoursNUD.Value < 10)
                {
                    hours = "0" + this.hoursNUD.Value;
                }
                else
                {
                    hours = this.hoursNUD.Value.ToString();
                }
                if (this.minsNUD.Value < 10)
                {
                    minutes = "0" + this.minsNUD.Value;
                }
                else
                {
                    minutes = this.minsNUD.Value.ToString();
                }
                this.timeIntervalListBox.Items.Add((((days + " days, ") + hours + " hours, ") + minutes + " minutes"));
                // Convert.ToUInt16 throws OverflowException for a total above 65535 minutes.
                this.timeIntervalArray[this.timeIntervalArrayIndex] = Convert.ToUInt16(enteredMinutes);
                last_Regular_At_Rest_time_in_minutes = (this.daysNUD.Value * 24 * 60) + (this.hoursNUD.Value * 60) + this.minsNUD.Value;
            }
            else
            {
                // Local minutes become GMT by subtracting the offset, then one addition or
                // subtraction of MINUTE_DAY brings them into the day. At offset +330, local 02:00
                // (120) gives -210, to which MINUTE_DAY is added.
                decimal gmtMinutes = enteredMinutes - gmtOffSetTotalMin;
                if (gmtMinutes >= CONST_Int.MINUTE_DAY)
                {
                    gmtMinutes = gmtMinutes - CONST_Int.MINUTE_DAY; // every term above 1440 must minus 1440.  1600 - 1440 
                }
                else if (gmtMinutes < 0)
                {
                    gmtMinutes = gmtMinutes + CONST_Int.MINUTE_DAY;
                }
                // Same 35-minute rule, compared in GMT minutes against the stored times.
                foreach (int time in this.timeIntervalArray)
                {
                    if (Math.Abs((int)(gmtMinutes - time)) < 35 && Math.Abs((int)(gmtMinutes - time)) > 0)
                    {
                        MessageBox.Show("Minimum Interval is 35 minutes!", "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    if (Math.Abs((int)(gmtMinutes - time)) == 0)
                    {
                        MessageBox.Show("You already have this time!", "Info", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                }
                if (this.hoursNUD.Value < 10)
                {
                    hours = "0" + this.hoursNUD.Value;
                }
                else
                {
                    hours = this.hoursNUD.Value.ToString();
                }
                if (this.minsNUD.Value < 10)
                {
                    minutes = "0" + this.minsNUD.Value;
                }
                else
                {
                    minutes = this.minsNUD.Value.ToString();
                }
                // GMT minutes of the day are split into hour and minute: 270 gives 4 and 30, shown
                // as "04:30".
                decimal gmtHour = Math.Floor(gmtMinutes / 60);
                decimal gmtMinute = Math.Floor(gmtMinutes - (gmtHour * 60));
                if (gmtHour < 10)
                {
                    GMThours = "0" + gmtHour;
                }
                else
                {
                    GMThours = gmtHour.ToString();
                }
                if (gmtMinute < 10)
                {
                    GMTmins = "0" + gmtMinute;
                }
                else
                {
                    GMTmins = gmtMinute.ToString();
                }
                // The label ends in Accumulate only when both the time-of-day option and the
                // accumulation radio button are checked.
                if (this.TimeOfDay_CB.Checked && this.accumulationRB.Checked)
                {
                    GMT_TimesArray[this.timeIntervalArrayIndex] = ((((GMThours + ":") + GMTmins) + " GMT, " + hours) + ":" + minutes) + " Local Time, Accumulate";
                }
                else
                {
                    GMT_TimesArray[this.timeIntervalArrayIndex] = ((((GMThours + ":") + GMTmins) + " GMT, " + hours) + ":" + minutes) + " Local Time, Location";
                }
                // The list box gets the new text before sorting, so it keeps insertion order while
                // both arrays are sorted on their own.
                this.timeIntervalListBox.Items.Add(GMT_TimesArray[this.timeIntervalArrayIndex]);
                // Both sorts move the 65535 and "65535" empty slots after the entries, since GMT
                // hours start with 0, 1 or 2. The next entry therefore lands in the first empty
                // slot.
                Array.Sort(GMT_TimesArray);
                this.timeIntervalArray[this.timeIntervalArrayIndex] = Convert.ToUInt16(gmtMinutes);
                Array.Sort(this.timeIntervalArray);
            }
            this.timeIntervalListBox.Refresh();
            // The next free slot is taken from the list box count, so the list box and both arrays
            // must be changed together.
            this.timeIntervalArrayIndex = this.timeIntervalListBox.Items.Count;
            if (this.timeIntervalArrayIndex > 0)
            {
                this.clearButton.Enabled = true;
                this.removeButton.Enabled = true;
            }
            // Twelve times of day, or a single interval, fill the list; the inputs stay disabled
            // until clearButton_Click.
            if ((this.timesOfDayMessageRadioButton.Checked && this.timeIntervalArrayIndex >= 12) || (!this.timesOfDayMessageRadioButton.Checked && this.timeIntervalArrayIndex >= 1))
            {
                this.addButton.Enabled = false;
                this.daysNUD.Enabled = false;
                this.daysLabel.Enabled = false;
                this.hoursNUD.Enabled = false;
                this.hoursLabel.Enabled = false;
                this.minsNUD.Enabled = false;
                this.minsLabel.Enabled = false;
            }
            this.daysNUD.Select();
        }

        /// <summary>
        /// Moves one tab back; on the first tab, or with an index out of range, it goes to tab 0.
        /// Index 3 gives 2, while index 0 and index -1 give 0.
        /// </summary>
        private void backButton_Click(object sender, System.EventArgs e)
        {
            int selectedIndex = this.MineControl1.SelectedIndex;
            if (selectedIndex >= this.MineControl1.TabCount || selectedIndex <= 0)
            {
                selectedIndex = 1;
            }
            this.MineControl1.SelectedIndex = selectedIndex - 1;
        }

        /// <summary>
        /// Shows the alternate image of four buttons while the pointer is over them; other senders
        /// are ignored.
        /// </summary>
        private void Button_MouseEnter(object sender, System.EventArgs e)
        {
            if (!(sender is Button button))
            {
                return;
            }
            if (button == this.minimizeButton)
            {
                this.minimizeButton.BackgroundImage = global::SMARTONEB.Properties.Resources.minimizeRev;
                return;
            }
            if (button == this.programButton)
            {
                this.programButton.BackgroundImage = global::SMARTONEB.Properties.Resources.button_image_d_28;
                return;
            }
            if (button == this.questionMarkButton)
            {
                this.questionMarkButton.BackgroundImage = SMARTONEB.Properties.Resources.questionRev;
                return;
            }
            if (button == this.redXButton)
            {
                this.redXButton.BackgroundImage = global::SMARTONEB.Properties.Resources.RedXRev;
            }
        }
        /// <summary>
        /// The tool-tip toggle button always explains itself; the other three buttons show a tip
        /// only while IsToolTipActive is on.
        /// </summary>
        private void Button_MouseHover(object sender, System.EventArgs e)
        {
            if (!(sender is Button button))
            {
                return;
            }
            if (button == this.questionMarkButton)
            {
                this.Activate();
                this.toolMessageBox.myMessageBoxLabel.Text = "This button turns Tool Tips on and off.";
                this.toolMessageBox.Text = "Tool Tip Button";

                // The left edge goes half the box width right of the window centre, less 50
                // pixels, and the top goes 50 pixels below the window top.
                this.toolMessageBox.Location = new System.Drawing.Point(Location.X
                   + Width / 2 + toolMessageBox.Width / 2 - 50, Location.Y + 50);
                this.toolMessageBox.Show();
                this.toolMessageBox.Activate();
                this.toolTipTimer.Start();
            }
            if (IsToolTipActive.Get())
            {
                if (!(sender is Button hoveredButton))
                {
                    return;
                }
                if (hoveredButton == this.programButton)
                {
                    this.Activate();
                    this.toolMessageBox.myMessageBoxLabel.Text = "This button programs all SMARTONEs listed in the ESN Table.";
                    this.toolMessageBox.Text = "Program Button";
                    // Centred horizontally; the vertical position is half of the window top plus
                    // its height, so top 100 and height 600 give 350.
                    this.toolMessageBox.Location = new System.Drawing.Point(Location.X
                       + this.Width / 2 - toolMessageBox.Width / 2, (Location.Y + this.Height) / 2);
                    this.toolMessageBox.Show();
                    this.toolMessageBox.Activate();
                    this.toolTipTimer.Start();
                    return;
                } else if (hoveredButton == this.refreshESNButton)
                {
                    this.Activate();
                    this.toolMessageBox.myMessageBoxLabel.Text = "This button queries all COM ports for SMARTONEs";
                    this.toolMessageBox.Text = "List ESN(s) Button";
                    this.toolMessageBox.Location = new System.Drawing.Point(Location.X
                       + this.Width / 2 - toolMessageBox.Width / 2, (Location.Y + this.Height) / 2);
                    this.toolMessageBox.Show();
                    this.toolMessageBox.Activate();
                    this.toolTipTimer.Start();
                }
                else
                if (hoveredButton == this.viewConfigSummaryButton)
                {
                    this.Activate();
                    this.toolMessageBox.myMessageBoxLabel.Text = "This button provides a summary of the current configuration of the tool.";
                    this.toolMessageBox.Text = "View Configuration Summary Button";
                    this.toolMessageBox.Location = new System.Drawing.Point(Location.X
                       + this.Width / 2 - toolMessageBox.Width / 2, (Location.Y + this.Height) / 2);
                    this.toolMessageBox.Show();
                    this.toolMessageBox.Activate();
                    this.toolTipTimer.Start();
                }

            }
        }
        /// <summary>
        /// Restores the normal images and hides the tool message box, stopping its timer and
        /// resetting toolTimerCounter. The tool-tip button always hides it; the other three hide it
        /// only while tool tips are active.
        /// </summary>
        private void Button_MouseLeave(object sender, System.EventArgs e)
        {
            if (!(sender is Button button))
            {
                return;
            }
            if (button == this.minimizeButton)
            {
                this.minimizeButton.BackgroundImage = global::SMARTONEB.Properties.Resources.minimize;
                return;
            }
            if (button == this.programButton)
            {
                this.programButton.BackgroundImage = global::SMARTONEB.Properties.Resources.button_image_n_22;
                if (IsToolTipActive.Get())
                {
                    this.toolMessageBox.Hide();
                    this.toolTipTimer.Stop();
                    this.toolTimerCounter = 0;
                }
                return;
            }
            else
                if (button == this.questionMarkButton)
            {
                this.questionMarkButton.BackgroundImage = global::SMARTONEB.Properties.Resources.question;
                this.toolMessageBox.Hide();
                this.toolTipTimer.Stop();
                this.toolTimerCounter = 0;
                return;
            }
            if (button == this.redXButton)
            {
                this.redXButton.BackgroundImage = global::SMARTONEB.Properties.Resources.RedX;
                return;
            }
            if (button == this.refreshESNButton)
            {
                if (IsToolTipActive.Get())
                {
                    this.toolMessageBox.Hide();
                    this.toolTipTimer.Stop();
                    this.toolTimerCounter = 0;
                }
                return;
            }
            else if (button == this.viewConfigSummaryButton)
            {
                if (IsToolTipActive.Get())
                {
                    this.toolMessageBox.Hide();
                    this.toolTipTimer.Stop();
                    this.toolTimerCounter = 0;
                }
            }
        }
        /// <summary>
        /// Switches to change-of-location mode when the radio button is checked and the mode is not
        /// already Theft.
        /// </summary>
        private void changeOfLocationModeRadioButton_Click(object sender, System.EventArgs e)
        {
            // loadOrReset is held true during the switch, and its previous value is restored at
            // the end, including when nothing changed.
            bool tempLoadOrReset = loadOrReset;
            loadOrReset = true;
            if (changeOfLocationModeRadioButton.Checked && this.modeOfOperation != Mode_Of_Operation.Theft)
            {
                // From Motion or StandardWO, the five mode-dependent pages are removed if present
                // and three are put back at positions 1 to 3, leaving out the motion settings and
                // location messages pages. Removing first keeps a page from being added twice.
                if (modeOfOperation == Mode_Of_Operation.Motion ||
                    modeOfOperation == Mode_Of_Operation.StandardWO)
                {
                    //motion settings panel removed maintaining position of tabs
                    if (this.MineControl1.TabPages.Contains(motionSettingsTabPage))
                    {
                        this.MineControl1.TabPages.Remove(motionSettingsTabPage);
                    }
                    if (this.MineControl1.TabPages.Contains(locationMessagesTabPage))
                    {
                        this.MineControl1.TabPages.Remove(locationMessagesTabPage);
                    }
                    if (this.MineControl1.TabPages.Contains(optionsTabPage))
                    {
                        this.MineControl1.TabPages.Remove(optionsTabPage);
                    }
                    if (this.MineControl1.TabPages.Contains(insideSquareTabPage))
                    {
                        this.MineControl1.TabPages.Remove(insideSquareTabPage);
                    }
                    if (this.MineControl1.TabPages.Contains(inputSettingsTabPage))
                    {
                        this.MineControl1.TabPages.Remove(inputSettingsTabPage);
                    }


                    //inside square tab enabled
                    this.MineControl1.TabPages.Insert(1, insideSquareTabPage);
                    //input settings enabled
                    this.MineControl1.TabPages.Insert(2, inputSettingsTabPage);
                    // Insertion at 1 needs at least one page left after the removals, and each
                    // later insert relies on the one before it.
                    this.MineControl1.TabPages.Insert(3, optionsTabPage);
                    this.motionModePanel.Visible = false;
                    this.speedAndHeadingCheckbox.Visible = false;
                    this.groupBox2.Visible = false;

                    if (!changeOfLocationModeRadioButton.Checked)
                    {
                        changeOfLocationModeRadioButton.Checked = true;
                    }
                }
                // Any mode other than Theft ends here, but only Motion and StandardWO have their
                // tabs rearranged.
                this.modeOfOperation = Mode_Of_Operation.Theft;
                this.TimeOfDay_CB.Checked = false;
                this.TimeOfDay_CB.Visible = false;
                this.relocationRecenteringMessagePanel.Visible = false;
                this.changeOfLocationMessagePanel.Visible = true;
                resetFormParameters();
                // The vibration pages are put back at index 2 of the three input tab controls only
                // while the accumulate control has two pages, so a repeat switch adds nothing.
                if (this.accumulateCountMessageTabControl.TabPages.Count == 2)
                {
                    this.inputStateMessageTabControl.TabPages.Insert(2, this.inputStateMessageVibTabPage);
                    this.inputMessageIntervalTabControl.TabPages.Insert(2, this.inputMessageIntervalVibTabPage);
                    this.accumulateCountMessageTabControl.TabPages.Insert(2, this.accumulateCountMessageVibTabPage);

                }
                this.BackgroundImage = global::SMARTONEB.Properties.Resources.smartoneBG_TR;

                this.accumIntervalLabel.Text = "Message Interval for Inputs and Vibration:";

                //inside coL default selected
                insideCOLIntervalEnabledCheckBox.Checked = true;

            }
            loadOrReset = tempLoadOrReset;
            // gps_error_shown_once is cleared on every click, whether or not the mode changed.
            gps_error_shown_once = false;
        }

        /// <summary>
        /// Empties the list of times and restores both arrays to their empty state: twelve slots of
        /// 65535 and "65535". addButton_Click relies on these sorting after real entries.
        /// </summary>
        private void clearButton_Click(object sender, System.EventArgs e)
        {
            this.timeIntervalListBox.Items.Clear();
            this.addButton.Enabled = true;
            this.daysNUD.Enabled = true;
            this.daysLabel.Enabled = true;
            this.hoursNUD.Enabled = true;
            this.hoursLabel.Enabled = true;
            this.minsNUD.Enabled = true;
            this.minsLabel.Enabled = true;
            // Writes slots 11 down to 0, so both arrays need at least twelve elements.
            for (int i = 11; i >= 0; i--)
            {
                this.GMT_TimesArray[i] = "65535";
                this.timeIntervalArray[i] = 65535;
            }
            this.timeIntervalArrayIndex = 0;
            messageListBox.Visible = true;
        }
    }
}
