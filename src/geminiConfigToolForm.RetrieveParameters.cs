/*
 * Copies the state of the form's controls into the fixed-width byte and ushort fields of five
 * parameter objects, and puts the input and options pages back to their defaults. Durations are
 * entered as days, hours and minutes and stored as total minutes, so 1 day 2 h 30 min becomes 1440
 * + 120 + 30 = 1590. The work runs inside checked blocks, and Convert throws OverflowException for
 * anything that does not fit, so a ushort interval above 65535 minutes (about 45.5 days) fails
 * instead of wrapping. Many setup bytes are changed bit by bit, so bits a method does not touch
 * keep the value they had before. timeIntervalArray and accum_loc_array are shared. The
 * operational method sorts and rebuilds them in the times-of-day case, and the accumulate/count
 * method reads accum_loc_array as it stands when it is called.
 */
namespace SMARTONEB
{
    using System;
    using System.Windows.Forms;
    public partial class geminiConfigToolForm : Form
    {
        /// <summary>
        /// Puts the options page back to its defaults, with both interval checkboxes checked.
        /// </summary>
        private void resetOptionsPage()
        {
            // Setting the box false and then true leaves it checked and still raises
            // CheckedChanged if it was already checked. Setting Checked to the value it already
            // has raises no event.
            this.replaceBatteryIntervalCheckBox.Checked = false;
            this.replaceBatteryIntervalCheckBox.Checked = true;
            this.statisticsIntervalCheckBox.Checked = false;
            this.statisticsIntervalCheckBox.Checked = true;
        }
        /// <summary>
        /// Puts every input, vibration and accumulate/count control back to its default. The
        /// CheckedChanged handlers are called directly so that the controls depending on each box
        /// are refreshed after the values are changed in code.
        /// </summary>
        private void resetInputPage()
        {
            // Stays true for the whole reset and is cleared at the end, so any code that reads it
            // while the handler calls below run can tell that a reset is in progress.
            this.resetInputPageCall = true;
            this.input1BothRadioButton.Checked = true;
            this.input1SendMessage_ComboBox.Text = "With GPS";
            this.input1ChangeState_EnabledCheckBox.Checked = false;
            // The handler is invoked with this form as sender and empty event args, because it is
            // called from code and not from a real user event.
            this.input1SendMessage_EnabledCheckBox_CheckedChanged(this, EventArgs.Empty);
            this.input2BothRadioButton.Checked = true;
            this.input2SendMessage_ComboBox.Text = "With GPS";
            this.input2ChangeState_EnabledCheckBox.Checked = false;
            this.input2SendMessage_EnabledCheckBox_CheckedChanged(this, EventArgs.Empty);
            this.vibBothRadioButton.Checked = true;
            this.vibSendMessage_ComboBox.Text = "With GPS";
            this.vibChangeState_EnabledCheckBox.Checked = false;
            this.input1IntervalClosedRadioButton.Checked = true;
            this.input1Interval_EnabledCheckBox.Checked = false;
            this.input1SendMessage_EnabledCheckBox_CheckedChanged(this, EventArgs.Empty);
            this.input2IntervalClosedRadioButton.Checked = true;
            this.input2Interval_EnabledCheckBox.Checked = false;
            this.input2SendMessage_EnabledCheckBox_CheckedChanged(this, EventArgs.Empty);
            this.vibIntervalSOVRadioButton.Checked = true;
            this.vibInterval_EnabledCheckBox.Checked = false;
            this.vibSendMessage_EnabledCheckBox_CheckedChanged(this, EventArgs.Empty);
            this.accumulateInput1CheckBox.Checked = false;
            this.countInput1CheckBox.Checked = false;
            this.input1AccumHoursNUD.Value = 0M;
            this.input1CountEventsNUD.Value = 0M;
            this.accumulateCountMessageInput1CheckBox_CheckedChanged(this, EventArgs.Empty);
            this.accumulateInput2CheckBox.Checked = false;
            this.countInput2CheckBox.Checked = false;
            this.input2AccumHoursNUD.Value = 0M;
            this.input2CountEventsNUD.Value = 0M;
            this.accumulateCountMessageInput2CheckBox_CheckedChanged(this, EventArgs.Empty);
            this.accumulateCountVibrationCheckBox.Checked = false;
            this.vibrationAccumHoursNUD.Value = 0M;
            this.accumulateCountMessageVibrationCheckBox_CheckedChanged(this, EventArgs.Empty);
            // The shared contact interval defaults to 0 d 0 h 10 min, which is 10 minutes. The
            // accumulate/count report interval defaults to 7 d, which is 10080 minutes once
            // retrieved.
            this.inputIntervalDaysNUD.Value = 0M;
            this.inputIntervalHoursNUD.Value = 0M;
            this.inputIntervalMinsNUD.Value = 10M;
            this.accumulateCountDaysNUD.Value = 7M;
            this.accumulateCountHoursNUD.Value = 0M;
            this.accumulateCountMinsNUD.Value = 0M;
            // Shows the first tab of the message-interval tab control again.
            this.inputMessageIntervalTabControl.SelectedIndex = 0;
            this.resetInputPageCall = false;
        }
        /// <summary>
        /// Copies the stored vibration and axis values into the parameter objects as bytes. A value
        /// that cannot be converted, or that lies outside 0–255, throws.
        /// </summary>
        private void retrieveAccelerometerConfigParameters()
        {
            checked
            {
                smartOneCMotionCOLParameters.Attack = Convert.ToByte(this.myGemFormVibMotion);
                smartOneCMotionCOLParameters.Decay = Convert.ToByte(this.myGemFormLackingVibMotion);
                smartOneCAccelerometerParameters.OneAxisInt = Convert.ToByte(this.myGemFormOneAxisInt);
                smartOneCAccelerometerParameters.OneAxisDec = Convert.ToByte(this.myGemFormOneAxisDec);
                smartOneCAccelerometerParameters.TwoAxesInt = Convert.ToByte(this.myGemFormTwoAxesInt);
                smartOneCAccelerometerParameters.TwoAxesDec = Convert.ToByte(this.myGemFormTwoAxesDec);
                // In the engineering build each axis pair is logged as Int.Dec, for example
                // OneAxisInt 1 and OneAxisDec 5 print as "1.5".
                if (this.engrVersion)
                {
                    logWrite.generalLogWriting(" -- " + smartOneCAccelerometerParameters.OneAxisInt + "." + smartOneCAccelerometerParameters.OneAxisDec + " | " + smartOneCAccelerometerParameters.TwoAxesInt + "." + smartOneCAccelerometerParameters.TwoAxesDec);
                }
            }
        }
        /// <summary>
        /// Builds the accumulate/count parameters. It fills the modulo fields, the report rate, the
        /// vibration setup bits and the time-of-day message-type bits.
        /// </summary>
        private void retrieveAccumCountConfigParameters()
        {
            checked
            {
                // Hours are multiplied by 6, so the stored value counts tenths of an hour. For
                // example, 2.5 h becomes 15 and 24 h becomes 144, and more than 10922.5 h
                // overflows the ushort. An unchecked box stores 0.
                geminiAccumCountParameters.Contact1AccumModulo = (this.accumulateInput1CheckBox.Checked ? Convert.ToUInt16(this.input1AccumHoursNUD.Value * 6M) : (ushort)0);
                // The event count is stored as a byte, so a count above 255 throws an
                // OverflowException.
                geminiAccumCountParameters.Contact1CountModulo = (this.countInput1CheckBox.Checked ? Convert.ToByte(this.input1CountEventsNUD.Value) : (byte)0);
                geminiAccumCountParameters.Contact2AccumModulo = (this.accumulateInput2CheckBox.Checked ? Convert.ToUInt16(this.input2AccumHoursNUD.Value * 6M) : (ushort)0);
                geminiAccumCountParameters.Contact2CountModulo = (this.countInput2CheckBox.Checked ? Convert.ToByte(this.input2CountEventsNUD.Value) : (byte)0);
                geminiAccumCountParameters.VibrationAccumModulo = (this.accumulateCountVibrationCheckBox.Checked ? Convert.ToUInt16(this.vibrationAccumHoursNUD.Value * 6M) : (ushort)0);
                // The report rate is in minutes, so the default of 7 days gives 7 × 1440 = 10080.
                // It is 0 when the interval box is off or when TimeOfDay_CB is checked.
                geminiAccumCountParameters.AccumTXRate = ((this.accumCountMessageIntervalCheckBox.Checked && !this.TimeOfDay_CB.Checked) ? Convert.ToUInt16(this.accumulateCountDaysNUD.Value * 60M * 24M + this.accumulateCountHoursNUD.Value * 60M + this.accumulateCountMinsNUD.Value) : (ushort)0);
                // The byte is read, changed and written back. It is rebuilt bit by bit only while
                // at least one vibration feature is on. Otherwise it is cleared to zero.
                if (this.vibChangeState_EnabledCheckBox.Checked || this.accumulateCountVibrationCheckBox.Checked || this.vibInterval_EnabledCheckBox.Checked)
                {
                    // Bit 0 stands for enters and bit 1 for exits. "Both" sets both bits, and bit
                    // 2 is set only for the "Without GPS" choice.
                    if (this.vibChangeState_EnabledCheckBox.Checked)
                    {
                        if (this.vibEntersRadioButton.Checked)
                        {
                            geminiAccumCountParameters.VibInputSetup |= 1;
                        }
                        else
                        {
                            geminiAccumCountParameters.VibInputSetup &= 254;
                        }
                        if (this.vibExitsRadioButton.Checked)
                        {
                            geminiAccumCountParameters.VibInputSetup |= 2;
                        }
                        else
                        {
                            geminiAccumCountParameters.VibInputSetup &= 253;
                        }
                        // When Both is selected, ORing in 3 sets bits 0 and 1, even though the two
                        // branches above cleared them.
                        if (this.vibBothRadioButton.Checked)
                        {
                            geminiAccumCountParameters.VibInputSetup |= 3;
                        }
                        if (this.vibSendMessage_ComboBox.Text == "Without GPS")
                        {
                            geminiAccumCountParameters.VibInputSetup |= 4;
                        }
                        else
                        {
                            geminiAccumCountParameters.VibInputSetup &= 251;
                        }
                    }
                    else
                    {
                        // Only bits 0 and 1 are cleared here, so bit 2 keeps whatever value it
                        // held before.
                        geminiAccumCountParameters.VibInputSetup &= 252;
                    }
                    // Bit 3 marks accumulation. Bit 4 takes the SOLV choice and is written only
                    // while accumulation is on.
                    if (this.accumulateCountVibrationCheckBox.Checked)
                    {
                        geminiAccumCountParameters.VibInputSetup |= 8;
                        if (this.accumulateCountVibSOLVRadioButton.Checked)
                        {
                            geminiAccumCountParameters.VibInputSetup |= 16;
                        }
                        else
                        {
                            geminiAccumCountParameters.VibInputSetup &= 239;
                        }
                    }
                    else
                    {
                        // Clears bits 3 and 5. Bit 5 is set again unconditionally after this
                        // block.
                        geminiAccumCountParameters.VibInputSetup &= 247;
                        geminiAccumCountParameters.VibInputSetup &= 223;
                    }
                    // Bit 6 marks the interval as enabled and bit 7 takes its SOLV choice. When
                    // the interval is disabled only bit 6 is cleared.
                    if (this.vibInterval_EnabledCheckBox.Checked)
                    {
                        geminiAccumCountParameters.VibInputSetup |= 64;
                        if (this.vibIntervalSOLVRadioButton.Checked)
                        {
                            geminiAccumCountParameters.VibInputSetup |= 128;
                        }
                        else
                        {
                            geminiAccumCountParameters.VibInputSetup &= 127;
                        }
                    }
                    else
                    {
                        geminiAccumCountParameters.VibInputSetup &= 191;
                    }
                }
                else
                {
                    // With all three vibration features off the byte becomes 0 here, and the next
                    // step turns it into 32.
                    geminiAccumCountParameters.VibInputSetup = 0;
                }
                // Bit 5 is always set at the end. For example, with change-of-state Both and "With
                // GPS", accumulation and interval off, and a starting value of 0, the result is 3
                // | 32 = 35.
                geminiAccumCountParameters.VibInputSetup |= 32;
                // These six bytes are cleared first, so flags from an earlier call cannot survive.
                geminiAccumCountParameters.MessageTypeToD01 = 0;
                geminiAccumCountParameters.MessageTypeToD23 = 0;
                geminiAccumCountParameters.MessageTypeToD45 = 0;
                geminiAccumCountParameters.MessageTypeToD67 = 0;
                geminiAccumCountParameters.MessageTypeToD89 = 0;
                geminiAccumCountParameters.MessageTypeToD1011 = 0;
                // Each byte holds two time slots: an even index sets bit 0 and the odd index after
                // it sets bit 4. A slot counts only if the list has an entry at that index and
                // accum_loc_array flags it. For example, 3 entries with flags at indexes 1 and 2
                // give ToD01 = 16 and ToD23 = 1.
                if (this.timeIntervalListBox.Items.Count > 0 && this.accum_loc_array[0])
                {
                    geminiAccumCountParameters.MessageTypeToD01 |= 1;
                }
                if (this.timeIntervalListBox.Items.Count > 1 && this.accum_loc_array[1])
                {
                    geminiAccumCountParameters.MessageTypeToD01 |= 16;
                }
                if (this.timeIntervalListBox.Items.Count > 2 && this.accum_loc_array[2])
                {
                    geminiAccumCountParameters.MessageTypeToD23 |= 1;
                }
                if (this.timeIntervalListBox.Items.Count > 3 && this.accum_loc_array[3])
                {
                    geminiAccumCountParameters.MessageTypeToD23 |= 16;
                }
                if (this.timeIntervalListBox.Items.Count > 4 && this.accum_loc_array[4])
                {
                    geminiAccumCountParameters.MessageTypeToD45 |= 1;
                }
                if (this.timeIntervalListBox.Items.Count > 5 && this.accum_loc_array[5])
                {
                    geminiAccumCountParameters.MessageTypeToD45 |= 16;
                }
                if (this.timeIntervalListBox.Items.Count > 6 && this.accum_loc_array[6])
                {
                    geminiAccumCountParameters.MessageTypeToD67 |= 1;
                }
                if (this.timeIntervalListBox.Items.Count > 7 && this.accum_loc_array[7])
                {
                    geminiAccumCountParameters.MessageTypeToD67 |= 16;
                }
                if (this.timeIntervalListBox.Items.Count > 8 && this.accum_loc_array[8])
                {
                    geminiAccumCountParameters.MessageTypeToD89 |= 1;
                }
                if (this.timeIntervalListBox.Items.Count > 9 && this.accum_loc_array[9])
                {
                    geminiAccumCountParameters.MessageTypeToD89 |= 16;
                }
                if (this.timeIntervalListBox.Items.Count > 10 && this.accum_loc_array[10])
                {
                    geminiAccumCountParameters.MessageTypeToD1011 |= 1;
                }
                if (this.timeIntervalListBox.Items.Count > 11 && this.accum_loc_array[11])
                {
                    geminiAccumCountParameters.MessageTypeToD1011 |= 16;
                }
            }
        }
        /// <summary>
        /// Fills the gemini and smartOneC motion/COL objects with the same intervals and sizes.
        /// Their motion flag bytes differ only in the value that is multiplied by 4.
        /// </summary>
        private void retrieveMotionCOLConfigParameters()
        {
            checked
            {
                // In tracking mode the in-motion interval is sent only when in-motion messages are
                // on and motion reporting is selected, and it is 0 otherwise.
                if (this.trackingModeRadioButton.Checked)
                {
                    geminiMotionCOLParameters.InMotionInterval = ((this.inMotionMessageCheckBox.Checked && this.wMotionReportingRadioButton.Checked) ? Convert.ToUInt16(this.inMotionIntervalDaysNUD.Value * 60M * 24M + this.inMotionIntervalHoursNUD.Value * 60M + this.inMotionIntervalMinsNUD.Value) : (ushort)0);
                    smartOneCMotionCOLParameters.InMotionInterval = ((this.inMotionMessageCheckBox.Checked && this.wMotionReportingRadioButton.Checked) ? Convert.ToUInt16(this.inMotionIntervalDaysNUD.Value * 60M * 24M + this.inMotionIntervalHoursNUD.Value * 60M + this.inMotionIntervalMinsNUD.Value) : (ushort)0);
                }
                else
                {
                    // Outside tracking mode the outside-COL in-motion interval is always
                    // converted, with no checkbox gating it.
                    geminiMotionCOLParameters.InMotionInterval = Convert.ToUInt16(this.intervalOutsideCOLInMotionDaysNUD.Value * 60M * 24M + this.intervalOutsideCOLInMotionHoursNUD.Value * 60M + this.intervalOutsideCOLInMotionMinsNUD.Value);
                    smartOneCMotionCOLParameters.InMotionInterval = Convert.ToUInt16(this.intervalOutsideCOLInMotionDaysNUD.Value * 60M * 24M + this.intervalOutsideCOLInMotionHoursNUD.Value * 60M + this.intervalOutsideCOLInMotionMinsNUD.Value);
                }
                // The statistics and replace-battery intervals are 0 when their checkbox is
                // unchecked. Otherwise they are total minutes.
                geminiMotionCOLParameters.StatisticsInterval = (this.statisticsIntervalCheckBox.Checked ? Convert.ToUInt16(this.statisticsIntervalDaysNUD.Value * 60M * 24M + this.statisticsIntervalHoursNUD.Value * 60M + this.statisticsIntervalMinsNUD.Value) : (ushort)0);
                smartOneCMotionCOLParameters.StatisticsInterval = (this.statisticsIntervalCheckBox.Checked ? Convert.ToUInt16(this.statisticsIntervalDaysNUD.Value * 60M * 24M + this.statisticsIntervalHoursNUD.Value * 60M + this.statisticsIntervalMinsNUD.Value) : (ushort)0);
                geminiMotionCOLParameters.ReplaceBatteryInterval = (this.replaceBatteryIntervalCheckBox.Checked ? Convert.ToUInt16(this.replaceBatteryIntervalDaysNUD.Value * 60M * 24M + this.replaceBatteryIntervalHoursNUD.Value * 60M + this.replaceBatteryIntervalMinsNUD.Value) : (ushort)0);
                smartOneCMotionCOLParameters.ReplaceBatteryInterval = (this.replaceBatteryIntervalCheckBox.Checked ? Convert.ToUInt16(this.replaceBatteryIntervalDaysNUD.Value * 60M * 24M + this.replaceBatteryIntervalHoursNUD.Value * 60M + this.replaceBatteryIntervalMinsNUD.Value) : (ushort)0);
                // Both flag bytes start from 0, so only the branch chosen below and the bits ORed
                // in after it remain.
                geminiMotionCOLParameters.MotionBitFlags = 0;
                smartOneCMotionCOLParameters.MotionBitFlagsC = 0;
                // The first matching branch wins. The low two bits give the mode: 0 for tracking,
                // 1 for change of location, 2 for relocation, and 3 for relocation with the
                // at-rest message. Bit 7 is set for every mode except tracking without motion
                // reporting.
                if (this.trackingModeRadioButton.Checked && this.wMotionReportingRadioButton.Checked)
                {
                    geminiMotionCOLParameters.MotionBitFlags |= 128;
                    smartOneCMotionCOLParameters.MotionBitFlagsC |= 128;
                }
                else if (this.trackingModeRadioButton.Checked && this.woMotionReportingRadioButton.Checked)
                {
                    geminiMotionCOLParameters.MotionBitFlags &= 127;
                    smartOneCMotionCOLParameters.MotionBitFlagsC &= 127;
                }
                else if (this.trackingModeRadioButton.Checked && this.speedAndHeadingCheckbox.Checked)
                {
                    // This branch is reached only in tracking mode when neither motion-reporting
                    // radio button is checked. The value 132 sets bits 7 and 2.
                    geminiMotionCOLParameters.MotionBitFlags |= 132;
                    smartOneCMotionCOLParameters.MotionBitFlagsC |= 132;
                }
                else if (this.changeOfLocationModeRadioButton.Checked)
                {
                    // 129 is bit 7 plus mode value 1.
                    geminiMotionCOLParameters.MotionBitFlags |= 129;
                    smartOneCMotionCOLParameters.MotionBitFlagsC |= 129;
                }
                else if (this.relocationModeRadioButton.Checked)
                {
                    // Relocation sets 130 (bit 7 plus 2), or 131 (bit 7 plus 3) when the at-rest
                    // message is checked.
                    if (!this.relocationAtRestMessageCheckBox.Checked)
                    {
                        geminiMotionCOLParameters.MotionBitFlags |= 130;
                        smartOneCMotionCOLParameters.MotionBitFlagsC |= 130;
                    }
                    else
                    {
                        geminiMotionCOLParameters.MotionBitFlags |= 131;
                        smartOneCMotionCOLParameters.MotionBitFlagsC |= 131;
                    }
                }
                // When motion reporting applies, or the form is not in tracking mode, a stored
                // value times 4 is ORed in starting at bit 2. For example, 3 becomes 12. A value
                // above 63 makes the byte conversion throw.
                if ((this.trackingModeRadioButton.Checked && this.wMotionReportingRadioButton.Checked) || !this.trackingModeRadioButton.Checked)
                {
                    smartOneCMotionCOLParameters.MotionBitFlagsC = (byte)(smartOneCMotionCOLParameters.MotionBitFlagsC | Convert.ToByte(Convert.ToInt32(this.myGemFormS1CMotion) * 4));
                    // The gemini flags skip this step when the stored string is empty, because
                    // Convert.ToInt32 cannot parse an empty string.
                    if (!this.myGemFormVibSensorMotion.Equals(""))
                    {
                        geminiMotionCOLParameters.MotionBitFlags = (byte)(geminiMotionCOLParameters.MotionBitFlags | Convert.ToByte(Convert.ToInt32(this.myGemFormVibSensorMotion) * 4));
                    }
                }
                else
                {
                    // Tracking without motion reporting sets bits 4 and 5 instead. For example,
                    // without motion reporting the flags become 0 | 48 = 48, and the
                    // speed-and-heading case becomes 132 | 48 = 180.
                    geminiMotionCOLParameters.MotionBitFlags |= Convert.ToByte(48);
                    smartOneCMotionCOLParameters.MotionBitFlagsC |= Convert.ToByte(48);
                }
                // The inside-COL interval is used only outside tracking mode and only while its
                // checkbox is on. In every other case it is 0.
                geminiMotionCOLParameters.InCOLSOLVInterval = ((!this.trackingModeRadioButton.Checked && this.insideCOLIntervalEnabledCheckBox.Checked) ? Convert.ToUInt16(this.intervalInsideCOLDaysNUD.Value * 60M * 24M + this.intervalInsideCOLHoursNUD.Value * 60M + this.intervalInsideCOLMinsNUD.Value) : (ushort)0);
                smartOneCMotionCOLParameters.InCOLSOLVInterval = ((!this.trackingModeRadioButton.Checked && this.insideCOLIntervalEnabledCheckBox.Checked) ? Convert.ToUInt16(this.intervalInsideCOLDaysNUD.Value * 60M * 24M + this.intervalInsideCOLHoursNUD.Value * 60M + this.intervalInsideCOLMinsNUD.Value) : (ushort)0);
                // Tracking mode sends fixed values: COL interval 0, square size 200 and
                // TXTimesHighPriority 0. Other modes take the determination interval, the
                // configured square size and a priority of 1.
                if (this.trackingModeRadioButton.Checked)
                {
                    geminiMotionCOLParameters.InCOLSOVInterval = 0;
                    geminiMotionCOLParameters.COLSquareSize = 200;
                    geminiMotionCOLParameters.TXTimesHighPriority = 0;
                    smartOneCMotionCOLParameters.InCOLSOVInterval = 0;
                    smartOneCMotionCOLParameters.COLSquareSize = 200;
                    smartOneCMotionCOLParameters.TXTimesHighPriority = 0;
                }
                else
                {
                    geminiMotionCOLParameters.InCOLSOVInterval = Convert.ToUInt16(this.COLDeterminationIntervalDaysNUD.Value * 60M * 24M + this.COLDeterminationIntervalHoursNUD.Value * 60M + this.COLDeterminationIntervalMinsNUD.Value);
                    // Convert.ToUInt16 throws if the configured square size does not fit in
                    // 0–65535.
                    geminiMotionCOLParameters.COLSquareSize = Convert.ToUInt16(this.insideCOLSquareMeters);
                    geminiMotionCOLParameters.TXTimesHighPriority = 1;
                    smartOneCMotionCOLParameters.InCOLSOVInterval = Convert.ToUInt16(this.COLDeterminationIntervalDaysNUD.Value * 60M * 24M + this.COLDeterminationIntervalHoursNUD.Value * 60M + this.COLDeterminationIntervalMinsNUD.Value);
                    smartOneCMotionCOLParameters.COLSquareSize = Convert.ToUInt16(this.insideCOLSquareMeters);
                    smartOneCMotionCOLParameters.TXTimesHighPriority = 1;
                }
                // Attack and Decay are converted the same way as in the accelerometer method. The
                // motion square size is fixed at 200 for both objects.
                geminiMotionCOLParameters.Attack = Convert.ToByte(this.myGemFormVibMotion);
                geminiMotionCOLParameters.Decay = Convert.ToByte(this.myGemFormLackingVibMotion);
                geminiMotionCOLParameters.MotionSquareSize = 200;
                smartOneCMotionCOLParameters.Attack = Convert.ToByte(this.myGemFormVibMotion);
                smartOneCMotionCOLParameters.Decay = Convert.ToByte(this.myGemFormLackingVibMotion);
                smartOneCMotionCOLParameters.MotionSquareSize = 200;
            }
        }
        /// <summary>
        /// Builds the operational parameters: the channel/interval flags, the two input setup
        /// bytes, the contact interval and the twelve report intervals. In the times-of-day case it
        /// also sorts the shared time and accumulate arrays.
        /// </summary>
        private void retrieveOperationalConfigParameters()
        {
            checked
            {
                // Bit 7 is set only for times-of-day messages in tracking mode. This is the same
                // condition that later selects the sorted twelve-interval schedule.
                if (this.timesOfDayMessageRadioButton.Checked && this.trackingModeRadioButton.Checked)
                {
                    geminiOperationalConfigParameters.Channel_Interval |= 128;
                }
                else
                {
                    geminiOperationalConfigParameters.Channel_Interval &= 127;
                }
                // Bit 4 is always set. Bit 5 follows vibration accumulation and bit 6 follows
                // continuous GPS mode. Bits 0–3 are left as they were.
                geminiOperationalConfigParameters.Channel_Interval |= 16;
                if (this.accumulateCountVibrationCheckBox.Checked)
                {
                    geminiOperationalConfigParameters.Channel_Interval |= 32;
                }
                else
                {
                    geminiOperationalConfigParameters.Channel_Interval &= 223;
                }
                if (this.checkBoxContinousGPSMode.Checked)
                {
                    geminiOperationalConfigParameters.Channel_Interval |= 64;
                }
                else
                {
                    geminiOperationalConfigParameters.Channel_Interval &= 191;
                }
                // Input1Setup uses the same layout as the vibration byte, with one difference: bit
                // 5 marks counting and bit 4 records whether accumulate/count trigger on the
                // opened state. The byte becomes 0 only when all four input 1 features are off.
                if (this.input1ChangeState_EnabledCheckBox.Checked || this.accumulateInput1CheckBox.Checked || this.input1Interval_EnabledCheckBox.Checked || this.countInput1CheckBox.Checked)
                {
                    if (this.input1ChangeState_EnabledCheckBox.Checked)
                    {
                        if (this.input1ClosesRadioButton.Checked)
                        {
                            geminiOperationalConfigParameters.Input1Setup |= 1;
                        }
                        else
                        {
                            geminiOperationalConfigParameters.Input1Setup &= 254;
                        }
                        if (this.input1OpensRadioButton.Checked)
                        {
                            geminiOperationalConfigParameters.Input1Setup |= 2;
                        }
                        else
                        {
                            geminiOperationalConfigParameters.Input1Setup &= 253;
                        }
                        // Both sets bits 0 and 1 together, whatever the two preceding branches
                        // cleared.
                        if (this.input1BothRadioButton.Checked)
                        {
                            geminiOperationalConfigParameters.Input1Setup |= 3;
                        }
                        if (this.input1SendMessage_ComboBox.Text == "Without GPS")
                        {
                            geminiOperationalConfigParameters.Input1Setup |= 4;
                        }
                        else
                        {
                            geminiOperationalConfigParameters.Input1Setup &= 251;
                        }
                    }
                    else
                    {
                        // Only bits 0 and 1 are cleared here. Bit 2 keeps its previous value.
                        geminiOperationalConfigParameters.Input1Setup &= 252;
                    }
                    // Bit 4 is written only while accumulate or count is on. When both are off,
                    // bits 3 and 5 are cleared and bit 4 is left unchanged.
                    if (this.accumulateInput1CheckBox.Checked || this.countInput1CheckBox.Checked)
                    {
                        if (this.accumulateInput1CheckBox.Checked)
                        {
                            geminiOperationalConfigParameters.Input1Setup |= 8;
                        }
                        else
                        {
                            geminiOperationalConfigParameters.Input1Setup &= 247;
                        }
                        if (this.countInput1CheckBox.Checked)
                        {
                            geminiOperationalConfigParameters.Input1Setup |= 32;
                        }
                        else
                        {
                            geminiOperationalConfigParameters.Input1Setup &= 223;
                        }
                        if (this.accumulateCountInput1OpenedRadioButton.Checked)
                        {
                            geminiOperationalConfigParameters.Input1Setup |= 16;
                        }
                        else
                        {
                            geminiOperationalConfigParameters.Input1Setup &= 239;
                        }
                    }
                    else
                    {
                        geminiOperationalConfigParameters.Input1Setup &= 247;
                        geminiOperationalConfigParameters.Input1Setup &= 223;
                    }
                    // Bit 6 enables the interval and bit 7 records the opened state. Bit 7 is
                    // written only while the interval is enabled.
                    if (this.input1Interval_EnabledCheckBox.Checked)
                    {
                        geminiOperationalConfigParameters.Input1Setup |= 64;
                        if (this.input1IntervalOpenedRadioButton.Checked)
                        {
                            geminiOperationalConfigParameters.Input1Setup |= 128;
                        }
                        else
                        {
                            geminiOperationalConfigParameters.Input1Setup &= 127;
                        }
                    }
                    else
                    {
                        geminiOperationalConfigParameters.Input1Setup &= 191;
                    }
                }
                else
                {
                    // With no input 1 feature enabled, the whole byte is cleared.
                    geminiOperationalConfigParameters.Input1Setup = 0;
                }
                // Input2Setup follows the same pattern as Input1Setup.
                if (this.input2ChangeState_EnabledCheckBox.Checked || this.accumulateInput2CheckBox.Checked || this.input2Interval_EnabledCheckBox.Checked || this.countInput2CheckBox.Checked)
                {
                    if (this.input2ChangeState_EnabledCheckBox.Checked)
                    {
                        if (this.input2ClosesRadioButton.Checked)
                        {
                            geminiOperationalConfigParameters.Input2Setup |= 1;
                        }
                        else
                        {
                            geminiOperationalConfigParameters.Input2Setup &= 254;
                        }
                        if (this.input2OpensRadioButton.Checked)
                        {
                            geminiOperationalConfigParameters.Input2Setup |= 2;
                        }
                        else
                        {
                            geminiOperationalConfigParameters.Input2Setup &= 253;
                        }
                        if (this.input2BothRadioButton.Checked)
                        {
                            geminiOperationalConfigParameters.Input2Setup |= 3;
                        }
                        if (this.input2SendMessage_ComboBox.Text == "Without GPS")
                        {
                            geminiOperationalConfigParameters.Input2Setup |= 4;
                        }
                        else
                        {
                            geminiOperationalConfigParameters.Input2Setup &= 251;
                        }
                    }
                    else
                    {
                        geminiOperationalConfigParameters.Input2Setup &= 252;
                    }
                    if (this.accumulateInput2CheckBox.Checked || this.countInput2CheckBox.Checked)
                    {
                        if (this.accumulateInput2CheckBox.Checked)
                        {
                            geminiOperationalConfigParameters.Input2Setup |= 8;
                        }
                        else
                        {
                            geminiOperationalConfigParameters.Input2Setup &= 247;
                        }
                        if (this.countInput2CheckBox.Checked)
                        {
                            geminiOperationalConfigParameters.Input2Setup |= 32;
                        }
                        else
                        {
                            geminiOperationalConfigParameters.Input2Setup &= 223;
                        }
                        if (this.accumulateCountInput2OpenedRadioButton.Checked)
                        {
                            geminiOperationalConfigParameters.Input2Setup |= 16;
                        }
                        else
                        {
                            geminiOperationalConfigParameters.Input2Setup &= 239;
                        }
                    }
                    else
                    {
                        geminiOperationalConfigParameters.Input2Setup &= 247;
                        geminiOperationalConfigParameters.Input2Setup &= 223;
                    }
                    // Unlike input 1, bit 4 is written again here from the opened radio button,
                    // whether or not accumulate or count is on.
                    if (this.accumulateCountInput2OpenedRadioButton.Checked)
                    {
                        geminiOperationalConfigParameters.Input2Setup |= 16;
                    }
                    else
                    {
                        geminiOperationalConfigParameters.Input2Setup &= 239;
                    }
                    if (this.input2Interval_EnabledCheckBox.Checked)
                    {
                        geminiOperationalConfigParameters.Input2Setup |= 64;
                    }
                    else
                    {
                        geminiOperationalConfigParameters.Input2Setup &= 191;
                    }
                    // Unlike input 1, bit 7 follows the opened radio button even when the input 2
                    // interval is disabled.
                    if (this.input2IntervalOpenedRadioButton.Checked)
                    {
                        geminiOperationalConfigParameters.Input2Setup |= 128;
                    }
                    else
                    {
                        geminiOperationalConfigParameters.Input2Setup &= 127;
                    }
                }
                else
                {
                    geminiOperationalConfigParameters.Input2Setup = 0;
                }
                // One contact interval in minutes is shared by input 1, input 2 and vibration. It
                // is nonzero when any of their interval boxes is on, and the reset default gives
                // 10.
                geminiOperationalConfigParameters.ContactNotNormalInterval = ((this.input1Interval_EnabledCheckBox.Checked || this.input2Interval_EnabledCheckBox.Checked || this.vibInterval_EnabledCheckBox.Checked) ? Convert.ToUInt16(this.inputIntervalDaysNUD.Value * 60M * 24M + this.inputIntervalHoursNUD.Value * 60M + this.inputIntervalMinsNUD.Value) : (ushort)0);
                geminiOperationalConfigParameters.DelayToStart = 0;
                // Outside tracking mode, Interval1 holds the outside-COL at-rest interval, which
                // is 0 in relocation mode or when unchecked, and the value is logged.
                if (!this.trackingModeRadioButton.Checked)
                {
                    geminiOperationalConfigParameters.Interval1 = (this.outsideCOLAtRestIntervalCheckBox.Checked && !this.relocationModeRadioButton.Checked) ? Convert.ToUInt16(this.intervalOutsideCOLAtRestDaysNUD.Value * 60M * 24M + this.intervalOutsideCOLAtRestHoursNUD.Value * 60M + this.intervalOutsideCOLAtRestMinsNUD.Value) : (ushort)0;
                    logWrite.generalLogWriting("outsideCOL geminiOperationalConfigParameters.Interval1 " + geminiOperationalConfigParameters.Interval1);
                }
                else
                {
                    // In tracking mode, Interval1 starts as the first stored time if the list has
                    // entries. The times-of-day branch below recomputes it after sorting.
                    geminiOperationalConfigParameters.Interval1 = ((this.timeIntervalListBox.Items.Count > 0) ? this.timeIntervalArray[0] : (ushort)0);
                }
                // Only in tracking mode with times-of-day messages are the shared arrays rebuilt
                // and sorted, and all twelve intervals written.
                if (this.trackingModeRadioButton.Checked && this.timesOfDayMessageRadioButton.Checked)
                {
                    // An entry is flagged for accumulation when its list text contains
                    // "Accumulate". Indexes past the end of the list keep the flags they had
                    // before.
                    for (int i = 0; i < 12; i++)
                    {
                        if (this.timeIntervalListBox.Items.Count > i)
                        {
                            if (!this.timeIntervalListBox.Items[i].ToString().Contains("Accumulate"))
                            {
                                this.accum_loc_array[i] = false;
                            }
                            else
                            {
                                this.accum_loc_array[i] = true;
                            }
                        }
                    }
                    // Zero slots are replaced with CONST_Int.MINUTE_DAY before sorting.
                    // timeIntervalArray is changed in place, so the replacement and the sort below
                    // persist for later calls.
                    for (int i = 0; i < 12; i++)
                    {
                        if (this.timeIntervalArray[i] == 0)
                        {
                            this.timeIntervalArray[i] = CONST_Int.MINUTE_DAY;
                        }
                    }
                    // A bubble sort puts the 12 times in ascending order and swaps accum_loc_array
                    // in step, so each flag stays with its time. For example, times [720, 360]
                    // with flags [true, false] become [360, 720] with flags [false, true].
                    for (int i = 0; i < 11; i++)
                    {
                        for (int j = 0; j < 12 - i - 1; j++)
                        {
                            if (this.timeIntervalArray[j] > this.timeIntervalArray[j + 1])
                            {
                                ushort tempTimeInterval = this.timeIntervalArray[j];
                                this.timeIntervalArray[j] = this.timeIntervalArray[j + 1];
                                this.timeIntervalArray[j + 1] = tempTimeInterval;
                                bool tempAccumLocation = this.accum_loc_array[j];
                                this.accum_loc_array[j] = this.accum_loc_array[j + 1];
                                this.accum_loc_array[j + 1] = tempAccumLocation;
                            }
                        }
                    }
                    // After sorting, a slot holding 65535 (ushort.MaxValue) is sent as 0.
                    // Interval1 is 0 only when the list is empty.
                    geminiOperationalConfigParameters.Interval1 = ((this.timeIntervalListBox.Items.Count > 0) ? this.timeIntervalArray[0] : (ushort)0);
                    geminiOperationalConfigParameters.Interval2 = ((this.timeIntervalArray[1] != 65535) ? this.timeIntervalArray[1] : (ushort)0);
                    geminiOperationalConfigParameters.Interval3 = ((this.timeIntervalArray[2] != 65535) ? this.timeIntervalArray[2] : (ushort)0);
                    geminiOperationalConfigParameters.Interval4 = ((this.timeIntervalArray[3] != 65535) ? this.timeIntervalArray[3] : (ushort)0);
                    geminiOperationalConfigParameters.Interval5 = ((this.timeIntervalArray[4] != 65535) ? this.timeIntervalArray[4] : (ushort)0);
                    geminiOperationalConfigParameters.Interval6 = ((this.timeIntervalArray[5] != 65535) ? this.timeIntervalArray[5] : (ushort)0);
                    geminiOperationalConfigParameters.Interval7 = ((this.timeIntervalArray[6] != 65535) ? this.timeIntervalArray[6] : (ushort)0);
                    geminiOperationalConfigParameters.Interval8 = ((this.timeIntervalArray[7] != 65535) ? this.timeIntervalArray[7] : (ushort)0);
                    geminiOperationalConfigParameters.Interval9 = ((this.timeIntervalArray[8] != 65535) ? this.timeIntervalArray[8] : (ushort)0);
                    geminiOperationalConfigParameters.Interval10 = ((this.timeIntervalArray[9] != 65535) ? this.timeIntervalArray[9] : (ushort)0);
                    geminiOperationalConfigParameters.Interval11 = ((this.timeIntervalArray[10] != 65535) ? this.timeIntervalArray[10] : (ushort)0);
                    geminiOperationalConfigParameters.Interval12 = ((this.timeIntervalArray[11] != 65535) ? this.timeIntervalArray[11] : (ushort)0);
                }
                else
                {
                    // Outside the times-of-day schedule only Interval1 is used, and the other
                    // eleven are cleared.
                    geminiOperationalConfigParameters.Interval2 = 0;
                    geminiOperationalConfigParameters.Interval3 = 0;
                    geminiOperationalConfigParameters.Interval4 = 0;
                    geminiOperationalConfigParameters.Interval5 = 0;
                    geminiOperationalConfigParameters.Interval6 = 0;
                    geminiOperationalConfigParameters.Interval7 = 0;
                    geminiOperationalConfigParameters.Interval8 = 0;
                    geminiOperationalConfigParameters.Interval9 = 0;
                    geminiOperationalConfigParameters.Interval10 = 0;
                    geminiOperationalConfigParameters.Interval11 = 0;
                    geminiOperationalConfigParameters.Interval12 = 0;
                }
            }
        }
    }
}
