/*
 * Keeps four intervals (outside-COL in motion, outside-COL at rest, position check and the
 * inside-COL message interval) consistent with each other, and loads a binary configuration
 * profile into the form. Each interval is entered as a days/hours/minutes triple of NumericUpDowns
 * and compared as a total in minutes, for example 1 day 2 h 5 min = 1440 + 120 + 5 = 1565. The two
 * interval handlers detach all twelve ValueChanged subscriptions while they rewrite controls, then
 * reattach them and store the totals in the last_*_time_in_minutes fields. The load handler sets
 * loadOrReset for its whole run so the interval handlers raise no alert dialog while controls are
 * filled, and it restores the earlier value on every exit path.
 */
using System;
using System.Drawing;
using System.Management;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace SMARTONEB
{
    public partial class geminiConfigToolForm : Form
    {
        #region Load/Save File methods

        #region Interval NUDs
        /// <summary>
        /// Runs when any At Rest days, hours or minutes control changes. It first pulls the In
        /// Motion and Position Check intervals back below their limits, then applies the At Rest
        /// limits themselves, and finally refreshes the cached minute totals.
        /// </summary>
        private void intervalOutsideCOLAtRest_NUD(object sender, System.EventArgs e)
        {
            #region Automatic correction messages and form updates
            // Collects one line per rule that was broken, so several corrections are reported
            // together in a single dialog.
            StringBuilder s = new StringBuilder("");

            // All twelve subscriptions are removed before any Value is written below, so the
            // corrections cannot re-enter this handler or the others; they are added back at the
            // end of the method.
            intervalOutsideCOLInMotionDaysNUD.ValueChanged -= new System.EventHandler(this.intervalOutsideCOLInMotion_NUD);
            intervalOutsideCOLInMotionHoursNUD.ValueChanged -= new System.EventHandler(this.intervalOutsideCOLInMotion_NUD);
            intervalOutsideCOLInMotionMinsNUD.ValueChanged -= new System.EventHandler(this.intervalOutsideCOLInMotion_NUD);

            intervalInsideCOLDaysNUD.ValueChanged -= new System.EventHandler(this.intervalInsideCOL_NUD);
            intervalInsideCOLHoursNUD.ValueChanged -= new System.EventHandler(this.intervalInsideCOL_NUD);
            intervalInsideCOLMinsNUD.ValueChanged -= new System.EventHandler(this.intervalInsideCOL_NUD);

            intervalOutsideCOLAtRestDaysNUD.ValueChanged -= new System.EventHandler(this.intervalOutsideCOLAtRest_NUD);
            intervalOutsideCOLAtRestHoursNUD.ValueChanged -= new System.EventHandler(this.intervalOutsideCOLAtRest_NUD);
            intervalOutsideCOLAtRestMinsNUD.ValueChanged -= new System.EventHandler(this.intervalOutsideCOLAtRest_NUD);

            COLDeterminationIntervalDaysNUD.ValueChanged -= new System.EventHandler(this.COLDeterminationInterval_NUD);
            COLDeterminationIntervalHoursNUD.ValueChanged -= new System.EventHandler(this.COLDeterminationInterval_NUD);
            COLDeterminationIntervalMinsNUD.ValueChanged -= new System.EventHandler(this.COLDeterminationInterval_NUD);
            // Any exception raised while correcting is caught and discarded here, so the form
            // checks and the refresh of the minute totals below still run and the handlers are
            // still reattached.
            try
            {
                // Totals in minutes, computed as days * 24 * 60 + hours * 60 + minutes for each
                // triple.
                decimal localIntervalOutsideCOLInMotion = intervalOutsideCOLInMotionDaysNUD.Value * 24 * 60 + intervalOutsideCOLInMotionHoursNUD.Value * 60 + intervalOutsideCOLInMotionMinsNUD.Value;
                decimal localIntervalOutsideCOLAtRest = intervalOutsideCOLAtRestDaysNUD.Value * 24 * 60 + intervalOutsideCOLAtRestHoursNUD.Value * 60 + intervalOutsideCOLAtRestMinsNUD.Value;
                decimal localCOLDeterminationInterval = COLDeterminationIntervalDaysNUD.Value * 24 * 60 + COLDeterminationIntervalHoursNUD.Value * 60 + COLDeterminationIntervalMinsNUD.Value;
                decimal localIntervalInsideCOL = intervalInsideCOLDaysNUD.Value * 24 * 60 + intervalInsideCOLHoursNUD.Value * 60 + intervalInsideCOLMinsNUD.Value;
                // A zero At Rest total is treated as the 35-minute floor enforced further down, so
                // the In Motion comparison never runs against zero.
                if (localIntervalOutsideCOLAtRest == decimal.Zero)
                {
                    localIntervalOutsideCOLAtRest = 35;
                }
                // The In Motion limits are enforced here only in Theft mode; the Position Check
                // rule further down applies in every mode.
                if (modeOfOperation == Mode_Of_Operation.Theft)
                {
                    // The outer test is the OR of the two inner tests, so it only decides whether
                    // either correction is needed. Both inner blocks can run, and when they do the
                    // second overwrites the In Motion value set by the first.
                    if (localIntervalOutsideCOLInMotion >= localIntervalOutsideCOLAtRest && outsideCOLAtRestIntervalCheckBox.Checked ||
                        localIntervalOutsideCOLInMotion > localIntervalInsideCOL)
                    {
                        if (localIntervalOutsideCOLInMotion >= localIntervalOutsideCOLAtRest && outsideCOLAtRestIntervalCheckBox.Checked)
                        {
                            s.AppendLine("It is invalid to have the In Motion Interval greater than or equal to the At Rest Interval.");

                            // In Motion must be strictly below At Rest, so it is set to one minute
                            // less than At Rest. Example: At Rest 35 gives In Motion 34.
                            if (localIntervalOutsideCOLAtRest > decimal.Zero)
                            {
                                localIntervalOutsideCOLAtRest -= decimal.One;
                            }
                            // Splits the reduced total back into a triple. Example: At Rest 2 days
                            // = 2880 gives 2879, so days = floor(2879 / 1440) = 1, hours =
                            // floor((2879 - 1440) / 60) = 23 and minutes = 2879 - 1440 - 1380 =
                            // 59.
                            intervalOutsideCOLInMotionDaysNUD.Value = Math.Floor(localIntervalOutsideCOLAtRest / 24 / 60);
                            // Setting a NumericUpDown Value above its Maximum throws. A Maximum of
                            // 0 is left on the hours and minutes controls after a whole-day
                            // choice, so it is raised back to 23 and 59 before writing, but only
                            // when the source interval is not zero.
                            if (intervalOutsideCOLInMotionHoursNUD.Maximum == decimal.Zero || intervalOutsideCOLInMotionMinsNUD.Maximum == decimal.Zero)
                            {
                                if (intervalOutsideCOLAtRestDaysNUD.Value > decimal.Zero || intervalOutsideCOLAtRestHoursNUD.Value > decimal.Zero || intervalOutsideCOLAtRestMinsNUD.Value > decimal.Zero)
                                {
                                    intervalOutsideCOLInMotionHoursNUD.Maximum = 23;
                                    intervalOutsideCOLInMotionMinsNUD.Maximum = 59;
                                }
                            }
                            intervalOutsideCOLInMotionHoursNUD.Value = Math.Floor((localIntervalOutsideCOLAtRest - intervalOutsideCOLInMotionDaysNUD.Value * 24 * 60) / 60);
                            intervalOutsideCOLInMotionMinsNUD.Value = Math.Floor(localIntervalOutsideCOLAtRest - intervalOutsideCOLInMotionDaysNUD.Value * 24 * 60 - intervalOutsideCOLInMotionHoursNUD.Value * 60);
                        }
                        // This rule is checked against the inside-COL interval taken before the
                        // change; the triple is copied field by field from the inside-COL
                        // controls.
                        if (localIntervalOutsideCOLInMotion > localIntervalInsideCOL)
                        {
                            s.AppendLine("It is invalid to have the In Motion Interval larger than the Message Interval inside Change of Location Area.");

                            // The copy keeps In Motion equal to the inside-COL interval, which is
                            // the largest value this rule allows.
                            intervalOutsideCOLInMotionDaysNUD.Value = intervalInsideCOLDaysNUD.Value;
                            if (intervalOutsideCOLInMotionHoursNUD.Maximum == decimal.Zero || intervalOutsideCOLInMotionMinsNUD.Maximum == decimal.Zero)
                            {
                                if (intervalInsideCOLDaysNUD.Value > decimal.Zero || intervalInsideCOLHoursNUD.Value > decimal.Zero || intervalInsideCOLMinsNUD.Value > decimal.Zero)
                                {
                                    intervalOutsideCOLInMotionHoursNUD.Maximum = 23;
                                    intervalOutsideCOLInMotionMinsNUD.Maximum = 59;
                                }
                            }
                            intervalOutsideCOLInMotionHoursNUD.Value = intervalInsideCOLHoursNUD.Value;
                            intervalOutsideCOLInMotionMinsNUD.Value = intervalInsideCOLMinsNUD.Value;
                        }
                    }
                }
                // The Position Check total may not exceed the inside-COL interval, so a larger
                // value is replaced by a copy of the inside-COL triple. The same Maximum guard is
                // used here before the hours and minutes are written.
                if (localCOLDeterminationInterval > localIntervalInsideCOL)
                {
                    s.AppendLine("It is invalid to have the Position Check Interval larger than the Message Interval inside Change of Location Area.");

                    COLDeterminationIntervalDaysNUD.Value = intervalInsideCOLDaysNUD.Value;
                    if (COLDeterminationIntervalHoursNUD.Maximum == decimal.Zero || COLDeterminationIntervalMinsNUD.Maximum == decimal.Zero)
                    {
                        if (intervalInsideCOLDaysNUD.Value > decimal.Zero || intervalInsideCOLHoursNUD.Value > decimal.Zero || intervalInsideCOLMinsNUD.Value > decimal.Zero)
                        {
                            COLDeterminationIntervalHoursNUD.Maximum = 23;
                            COLDeterminationIntervalMinsNUD.Maximum = 59;
                        }
                    }
                    COLDeterminationIntervalHoursNUD.Value = intervalInsideCOLHoursNUD.Value;
                    COLDeterminationIntervalMinsNUD.Value = intervalInsideCOLMinsNUD.Value;
                }
                // The alert is skipped while a file load or reset has loadOrReset set, and when
                // nothing was corrected. The progress box is hidden first so it does not sit over
                // the alert.
                if (!loadOrReset && s.ToString() != "")
                {
                    newMessageMessBox.Hide();
                    Refresh();
                    displayMessage(s.ToString(), "Invalid Settings Alert");
                }
            }
            catch (Exception) { }
            #endregion


            #region form checking

            // Only a change to the days control itself changes the hour and minute limits.
            if (sender.Equals(intervalOutsideCOLAtRestDaysNUD))
            {
                // From 45 days upward, hours and minutes are held at 0, which caps At Rest at a
                // whole number of days. Below 45 days the normal 23 and 59 limits return.
                if (intervalOutsideCOLAtRestDaysNUD.Value >= 45)
                {
                    intervalOutsideCOLAtRestHoursNUD.Maximum = 0;
                    intervalOutsideCOLAtRestMinsNUD.Maximum = 0;
                }
                else
                {
                    intervalOutsideCOLAtRestHoursNUD.Maximum = 23;
                    intervalOutsideCOLAtRestMinsNUD.Maximum = 59;
                }
            }
            // Minimum At Rest interval is 35 minutes. For example, 0 days 0 h 20 min becomes 0
            // days 0 h 35 min, while 0 days 1 h 0 min stays unchanged.
            if (intervalOutsideCOLAtRestDaysNUD.Value == decimal.Zero && intervalOutsideCOLAtRestHoursNUD.Value == decimal.Zero && intervalOutsideCOLAtRestMinsNUD.Value < 35)
            {
                intervalOutsideCOLAtRestMinsNUD.Value = 35;
            }


            // Totals cached after every correction above, so they hold the values the controls
            // finally show.
            last_COL_In_Motion_time_in_minutes = intervalOutsideCOLInMotionDaysNUD.Value * 24 * 60 + intervalOutsideCOLInMotionHoursNUD.Value * 60 + intervalOutsideCOLInMotionMinsNUD.Value;
            last_COL_At_Rest_time_in_minutes = intervalOutsideCOLAtRestDaysNUD.Value * 24 * 60 + intervalOutsideCOLAtRestHoursNUD.Value * 60 + intervalOutsideCOLAtRestMinsNUD.Value;
            last_COL_Determination_time_in_minutes = COLDeterminationIntervalDaysNUD.Value * 24 * 60 + COLDeterminationIntervalHoursNUD.Value * 60 + COLDeterminationIntervalMinsNUD.Value;
            last_COL_Interval_Inside_time_in_minutes = intervalInsideCOLDaysNUD.Value * 24 * 60 + intervalInsideCOLHoursNUD.Value * 60 + intervalInsideCOLMinsNUD.Value;

            // Subscriptions are restored in the same order they were removed; each handler ends up
            // attached exactly once.
            intervalOutsideCOLInMotionDaysNUD.ValueChanged += new System.EventHandler(this.intervalOutsideCOLInMotion_NUD);
            intervalOutsideCOLInMotionHoursNUD.ValueChanged += new System.EventHandler(this.intervalOutsideCOLInMotion_NUD);
            intervalOutsideCOLInMotionMinsNUD.ValueChanged += new System.EventHandler(this.intervalOutsideCOLInMotion_NUD);

            intervalInsideCOLDaysNUD.ValueChanged += new System.EventHandler(this.intervalInsideCOL_NUD);
            intervalInsideCOLHoursNUD.ValueChanged += new System.EventHandler(this.intervalInsideCOL_NUD);
            intervalInsideCOLMinsNUD.ValueChanged += new System.EventHandler(this.intervalInsideCOL_NUD);

            intervalOutsideCOLAtRestDaysNUD.ValueChanged += new System.EventHandler(this.intervalOutsideCOLAtRest_NUD);
            intervalOutsideCOLAtRestHoursNUD.ValueChanged += new System.EventHandler(this.intervalOutsideCOLAtRest_NUD);
            intervalOutsideCOLAtRestMinsNUD.ValueChanged += new System.EventHandler(this.intervalOutsideCOLAtRest_NUD);

            COLDeterminationIntervalDaysNUD.ValueChanged += new System.EventHandler(this.COLDeterminationInterval_NUD);
            COLDeterminationIntervalHoursNUD.ValueChanged += new System.EventHandler(this.COLDeterminationInterval_NUD);
            COLDeterminationIntervalMinsNUD.ValueChanged += new System.EventHandler(this.COLDeterminationInterval_NUD);
            #endregion
        }

        /// <summary>
        /// Runs when any In Motion control changes. Unlike the At Rest handler, it applies the
        /// range limits first and reattaches every handler before the cross-interval corrections,
        /// so the Value writes in those corrections raise ValueChanged and run the handlers again.
        /// </summary>
        private void intervalOutsideCOLInMotion_NUD(object sender, System.EventArgs e)
        {
            #region Automatic correction messages and form updates
            // Holds the alert lines for the corrections below.
            StringBuilder s = new StringBuilder("");

            // Detached only for the range checks that follow; they are reattached before the
            // cross-interval checks.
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

            #region Form checking
            // A days value of 1 or more forces hours and minutes to 0, so the largest In Motion
            // setting entered through the controls is whole days with no hours or minutes.
            if (sender.Equals(intervalOutsideCOLInMotionDaysNUD))
            {
                // Any whole-day choice zeroes the hour and minute limits. Choosing 0 days restores
                // 23 and 59.
                if (intervalOutsideCOLInMotionDaysNUD.Value >= 1)
                {
                    intervalOutsideCOLInMotionHoursNUD.Maximum = 0;
                    intervalOutsideCOLInMotionMinsNUD.Maximum = 0;
                }
                else
                {
                    intervalOutsideCOLInMotionHoursNUD.Maximum = 23;
                    intervalOutsideCOLInMotionMinsNUD.Maximum = 59;
                }
            }
            // Minimum In Motion interval is 5 minutes. For example, 0 days 0 h 2 min becomes 0
            // days 0 h 5 min.
            if (intervalOutsideCOLInMotionDaysNUD.Value == decimal.Zero && intervalOutsideCOLInMotionHoursNUD.Value == decimal.Zero && intervalOutsideCOLInMotionMinsNUD.Value < 5)
            {
                intervalOutsideCOLInMotionMinsNUD.Value = 5;
            }

            // Cached totals are taken here, before the corrections below change any control.
            last_COL_In_Motion_time_in_minutes = intervalOutsideCOLInMotionDaysNUD.Value * 24 * 60 + intervalOutsideCOLInMotionHoursNUD.Value * 60 + intervalOutsideCOLInMotionMinsNUD.Value;
            last_COL_At_Rest_time_in_minutes = intervalOutsideCOLAtRestDaysNUD.Value * 24 * 60 + intervalOutsideCOLAtRestHoursNUD.Value * 60 + intervalOutsideCOLAtRestMinsNUD.Value;
            last_COL_Determination_time_in_minutes = COLDeterminationIntervalDaysNUD.Value * 24 * 60 + COLDeterminationIntervalHoursNUD.Value * 60 + COLDeterminationIntervalMinsNUD.Value;
            last_COL_Interval_Inside_time_in_minutes = intervalInsideCOLDaysNUD.Value * 24 * 60 + intervalInsideCOLHoursNUD.Value * 60 + intervalInsideCOLMinsNUD.Value;

            // From here on, any Value written to an interval control raises its handler again.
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
            #endregion


            // The totals are read after the range checks above, so they include the 5-minute
            // floor. The input interval is built from its own days, hours and minutes controls in
            // the same way.
            decimal localIntervalOutsideCOLInMotion = intervalOutsideCOLInMotionDaysNUD.Value * 24 * 60 + intervalOutsideCOLInMotionHoursNUD.Value * 60 + intervalOutsideCOLInMotionMinsNUD.Value;
            decimal localIntervalOutsideCOLAtRest = intervalOutsideCOLAtRestDaysNUD.Value * 24 * 60 + intervalOutsideCOLAtRestHoursNUD.Value * 60 + intervalOutsideCOLAtRestMinsNUD.Value;
            decimal localCOLDeterminationInterval = COLDeterminationIntervalDaysNUD.Value * 24 * 60 + COLDeterminationIntervalHoursNUD.Value * 60 + COLDeterminationIntervalMinsNUD.Value;
            decimal localIntervalInsideCOL = intervalInsideCOLDaysNUD.Value * 24 * 60 + intervalInsideCOLHoursNUD.Value * 60 + intervalInsideCOLMinsNUD.Value;
            decimal localInputInterval = inputIntervalDaysNUD.Value * 60 * 24 + inputIntervalHoursNUD.Value * 60 + inputIntervalMinsNUD.Value;
            // A zero or over-limit In Motion total is treated as CONST_Int.MINUTE_DAY for the
            // comparisons below; the controls themselves are not changed by this step.
            if (localIntervalOutsideCOLInMotion == decimal.Zero || localIntervalOutsideCOLInMotion > CONST_Int.MINUTE_DAY)
            {
                localIntervalOutsideCOLInMotion = CONST_Int.MINUTE_DAY;
            }

            // When any of the input 1, input 2 or vibration interval checkboxes is ticked, In
            // Motion may not be shorter than the input interval.
            if (input1Interval_EnabledCheckBox.Checked || input2Interval_EnabledCheckBox.Checked ||vibInterval_EnabledCheckBox.Checked)
            {
                if (localIntervalOutsideCOLInMotion < localInputInterval)
                {
                    // This correction sets the errorFlaggedInMotLessThanUndState flag and writes a
                    // log line instead of adding an alert line. It then copies the input interval
                    // triple into the In Motion controls.
                    errorFlaggedInMotLessThanUndState = true;
                    logWrite.generalLogWriting("*105************************INVALID WARNING***********************************");
                    intervalOutsideCOLInMotionDaysNUD.Value = inputIntervalDaysNUD.Value;
                    intervalOutsideCOLInMotionHoursNUD.Value = inputIntervalHoursNUD.Value;
                    intervalOutsideCOLInMotionMinsNUD.Value = inputIntervalMinsNUD.Value;
                }
            }
            // In Reduced mode only the inside-COL limit is applied to In Motion. The At Rest
            // comparison is used only in Theft mode, as in the handler above.
            if (modeOfOperation == Mode_Of_Operation.Reduced && localIntervalOutsideCOLInMotion > localIntervalInsideCOL)
            {
                s.AppendLine("It is invalid to have the In Motion Interval larger than the Message Interval inside Change of Location Area.");

                intervalOutsideCOLInMotionDaysNUD.Value = intervalInsideCOLDaysNUD.Value;
                if (intervalOutsideCOLInMotionHoursNUD.Maximum == decimal.Zero || intervalOutsideCOLInMotionMinsNUD.Maximum == decimal.Zero)
                {
                    if (intervalInsideCOLDaysNUD.Value > decimal.Zero || intervalInsideCOLHoursNUD.Value > decimal.Zero || intervalInsideCOLMinsNUD.Value > decimal.Zero)
                    {
                        intervalOutsideCOLInMotionHoursNUD.Maximum = 23;
                        intervalOutsideCOLInMotionMinsNUD.Maximum = 59;
                    }
                }
                intervalOutsideCOLInMotionHoursNUD.Value = intervalInsideCOLHoursNUD.Value;
                intervalOutsideCOLInMotionMinsNUD.Value = intervalInsideCOLMinsNUD.Value;
            }
            // Same Theft-mode rules and order as in the At Rest handler: one minute below At Rest,
            // then capped at the inside-COL interval.
            if (modeOfOperation == Mode_Of_Operation.Theft)
            {
                if (localIntervalOutsideCOLInMotion >= localIntervalOutsideCOLAtRest && outsideCOLAtRestIntervalCheckBox.Checked ||
                    localIntervalOutsideCOLInMotion > localIntervalInsideCOL)
                {
                    if (localIntervalOutsideCOLInMotion >= localIntervalOutsideCOLAtRest && outsideCOLAtRestIntervalCheckBox.Checked)
                    {
                        s.AppendLine("It is invalid to have the In Motion Interval greater than or equal to the At Rest Interval.");

                        // Example: At Rest 1 h 0 min = 60 becomes 59, which splits into 0 days, 0
                        // h and 59 min.
                        if (localIntervalOutsideCOLAtRest > decimal.Zero)
                        {
                            localIntervalOutsideCOLAtRest -= decimal.One;
                        }
                        // The days control is written first because the hours and minutes are
                        // computed as the remainder after the days just written.
                        intervalOutsideCOLInMotionDaysNUD.Value = Math.Floor(localIntervalOutsideCOLAtRest / 24 / 60);
                        if (intervalOutsideCOLInMotionHoursNUD.Maximum == decimal.Zero || intervalOutsideCOLInMotionMinsNUD.Maximum == decimal.Zero)
                        {
                            if (intervalOutsideCOLAtRestDaysNUD.Value > decimal.Zero || intervalOutsideCOLAtRestHoursNUD.Value > decimal.Zero || intervalOutsideCOLAtRestMinsNUD.Value > decimal.Zero)
                            {
                                intervalOutsideCOLInMotionHoursNUD.Maximum = 23;
                                intervalOutsideCOLInMotionMinsNUD.Maximum = 59;
                            }
                        }
                        intervalOutsideCOLInMotionHoursNUD.Value = Math.Floor((localIntervalOutsideCOLAtRest - intervalOutsideCOLInMotionDaysNUD.Value * 24 * 60) / 60);
                        intervalOutsideCOLInMotionMinsNUD.Value = Math.Floor(localIntervalOutsideCOLAtRest - intervalOutsideCOLInMotionDaysNUD.Value * 24 * 60 - intervalOutsideCOLInMotionHoursNUD.Value * 60);
                    }
                    if (localIntervalOutsideCOLInMotion > localIntervalInsideCOL)
                    {
                        s.AppendLine("It is invalid to have the In Motion Interval larger than the Message Interval inside Change of Location Area.");

                        intervalOutsideCOLInMotionDaysNUD.Value = intervalInsideCOLDaysNUD.Value;
                        if (intervalOutsideCOLInMotionHoursNUD.Maximum == decimal.Zero || intervalOutsideCOLInMotionMinsNUD.Maximum == decimal.Zero)
                        {
                            if (intervalInsideCOLDaysNUD.Value > decimal.Zero || intervalInsideCOLHoursNUD.Value > decimal.Zero || intervalInsideCOLMinsNUD.Value > decimal.Zero)
                            {
                                intervalOutsideCOLInMotionHoursNUD.Maximum = 23;
                                intervalOutsideCOLInMotionMinsNUD.Maximum = 59;
                            }
                        }
                        intervalOutsideCOLInMotionHoursNUD.Value = intervalInsideCOLHoursNUD.Value;
                        intervalOutsideCOLInMotionMinsNUD.Value = intervalInsideCOLMinsNUD.Value;

                    }
                }
            }
            // The Position Check limit is checked here as well, so the rule holds whichever
            // control the user changed.
            if (localCOLDeterminationInterval > localIntervalInsideCOL)
            {
                s.AppendLine("It is invalid to have the Position Check Interval larger than the Message Interval inside Change of Location Area.");

                COLDeterminationIntervalDaysNUD.Value = intervalInsideCOLDaysNUD.Value;
                if (COLDeterminationIntervalHoursNUD.Maximum == decimal.Zero || COLDeterminationIntervalMinsNUD.Maximum == decimal.Zero)
                {
                    if (intervalInsideCOLDaysNUD.Value > decimal.Zero || intervalInsideCOLHoursNUD.Value > decimal.Zero || intervalInsideCOLMinsNUD.Value > decimal.Zero)
                    {
                        COLDeterminationIntervalHoursNUD.Maximum = 23;
                        COLDeterminationIntervalMinsNUD.Maximum = 59;
                    }
                }
                COLDeterminationIntervalHoursNUD.Value = intervalInsideCOLHoursNUD.Value;
                COLDeterminationIntervalMinsNUD.Value = intervalInsideCOLMinsNUD.Value;
            }

            // The alert is suppressed while loadOrReset is set or when no line was added.
            if (!loadOrReset && s.ToString() != "")
            {
                newMessageMessBox.Hide();
                Refresh();
                displayMessage(s.ToString(), "Invalid Settings Alert");
            }
            #endregion
        }// Called when user wants to change the In Motion Interval.

        /// <summary>
        /// Opens the file chosen in geminiLoadFileDialog into fileReadBuffer according to its
        /// leading type byte. It then checks the CRC and each parameter block before updating the
        /// parameters and the form. Every failure shows an error, hides the progress box and
        /// restores loadOrReset before returning.
        /// </summary>
        private void loadConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The caller's loadOrReset value is saved so that every exit below can restore it.
            // While it is true, the interval handlers fired by the form updates show no alert.
            bool tempLoadOrReset = loadOrReset;
            loadOrReset = true;
            // Both flags are cleared here and read after updateFormParametersFromDevice, so the
            // warnings below depend only on this load.
            IsOldParameter = false;
            IsOldParameter1 = false;
            Refresh();
            // Blocks the UI thread for 100 ms after the repaint, before the file dialog opens.
            Thread.Sleep(100);
            bool crcChecking, crcCheckMinus1;
            // Cancelling the dialog restores loadOrReset and leaves the form unchanged.
            if (geminiLoadFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The file is read completely inside these using blocks, so it is closed before
                // any validation or form update starts.
                using (FileStream fileStream = File.OpenRead(geminiLoadFileDialog.FileName))
                {
                    using (BinaryReader binaryReaderStream = new BinaryReader(fileStream))
                    {
                        // ReadByte returns -1 at the end of the stream, so an empty file takes the
                        // clearing branch.
                        int fileTypeCheck = fileStream.ReadByte();

                        // The first byte selects the profile layout: 0xAA reads 67 bytes into a
                        // 71-byte buffer, 0xAB reads 95 and 0xAC reads 98. For any other leading
                        // byte the buffer is cleared, and the type check after the CRC rejects it.
                        if (fileTypeCheck == 0xAA) //0xAA || 67 bytes
                        {
                            Array.Resize(ref this.fileReadBuffer, 71);
                            fileReadBuffer[0] = 0xAA;
                            fileStream.Read(fileReadBuffer, 1, 66);
                        }
                        else if (fileTypeCheck == 0xAB) //0xAB || 95 bytes
                        {
                            Array.Resize(ref this.fileReadBuffer, 95);
                            fileReadBuffer[0] = 0xAB;
                            fileStream.Read(fileReadBuffer, 1, 94);
                        }
                        else if (fileTypeCheck == 0xAC) //0xAC || 98 bytes
                        {
                            Array.Resize(ref this.fileReadBuffer, 98);
                            fileReadBuffer[0] = 0xAC;
                            fileStream.Read(fileReadBuffer, 1, 97);
                        }
                        else
                        {
                            Array.Clear(fileReadBuffer, 0, fileReadBuffer.Length);
                        }
                    }
                }
            }
            else
            {
                // Cancel path: the same restore that every other exit performs.
                loadOrReset = tempLoadOrReset;
                return;
            }

            // Centres the progress box over the form. Example: form X = 100, width 800 and box
            // width 300 give 100 + (800 - 300) / 2 = 350.
            newMessageMessBox.Location = new Point((this.Location.X + (this.Width - newMessageMessBox.Width) / 2), (this.Location.Y + (this.Height - newMessageMessBox.Height) / 2));
            newMessageMessBox.myMessageBoxLabel.Text = "Unit loading Configuration from file.\n" +
                                        "Please wait until operation is complete.";
            newMessageMessBox.Show();//Open back up the messageBox that has disappeared.
            newMessageMessBox.Activate();
            newMessageMessBox.Refresh();
            Thread.Sleep(100);

            // The 24-bit CRC check runs once over the whole buffer and once over all but the last
            // byte. The file is accepted when either check passes and the type byte is 0xAA, 0xAB
            // or 0xAC.
            crcChecking = CRCFunctions.Check24CRC(fileReadBuffer, fileReadBuffer.Length);
            crcCheckMinus1 = CRCFunctions.Check24CRC(fileReadBuffer, fileReadBuffer.Length - 1);//WARNING: Be careful of this!
            // A failure here is reported as Error 102, and nothing is applied to the form.
            if (((fileReadBuffer[0] != 0xAB && fileReadBuffer[0] != 0xAA && fileReadBuffer[0] != 0xAC)) || !(crcChecking || crcCheckMinus1))
            {
                MessageBox.Show("Configuration file has been incorrectly modified\n" + "and/or damaged or the profile was built for the ESN Range other ESN Range\n" + " |Error 102", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                newMessageMessBox.Hide();
                Refresh();
                loadOrReset = tempLoadOrReset;
                return;
            }
            Console.WriteLine("CRC matched with the status of crcCheck: " + crcChecking + ", and crcCheckMinus1: " + crcCheckMinus1);

            //Check OpConfig parameters
            byte[] localBytes = new byte[40];
            // OpConfig block: 40 bytes starting after the type byte, at offsets 1 through 40.
            Array.ConstrainedCopy(fileReadBuffer, (1), localBytes, 0, localBytes.Length);
            if (!parameterChecking(localBytes, "OpConfig"))
            {
                MessageBox.Show("Configuration file\n" + "has invalid parameters", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                newMessageMessBox.Hide();
                Refresh();
                loadOrReset = tempLoadOrReset;
                return;
            }
            //Check Motion parameters
            Array.Resize(ref localBytes, 44);
            // Motion block: localBytes is resized to 44 and filled from offset 37, covering
            // offsets 37 through 80.
            Array.ConstrainedCopy(fileReadBuffer, (37), localBytes, 0, localBytes.Length);
            if (!parameterChecking(localBytes, "Motion"))
            {
                MessageBox.Show("Configuration file\n" + "has invalid parameters", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                newMessageMessBox.Hide();
                Refresh();
                loadOrReset = tempLoadOrReset;
                return;
            }

            //Check Accum/Count parameters
            if (fileReadBuffer[0] == 0xAA)
            {
                Array.Resize(ref localBytes, 10);
                // Accum/Count block for the 0xAA layout: 10 bytes from offset 71.
                Array.ConstrainedCopy(fileReadBuffer, (71), localBytes, 0, localBytes.Length);
                if (!parameterChecking(localBytes, "Accum/Count"))
                {
                    MessageBox.Show("Configuration file\n" + "has invalid parameters", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    newMessageMessBox.Hide();
                    Refresh();
                    loadOrReset = tempLoadOrReset;
                    return;
                }
                // The 0xAA layout's Accum/Count block is 10 bytes rather than 17, and these
                // message type and vibration setup fields on geminiAccumCountParameters are set to
                // 0 before the buffer is applied.
                geminiAccumCountParameters.MessageTypeToD01 = 0;
                geminiAccumCountParameters.MessageTypeToD23 = 0;
                geminiAccumCountParameters.MessageTypeToD45 = 0;
                geminiAccumCountParameters.MessageTypeToD67 = 0;
                geminiAccumCountParameters.MessageTypeToD89 = 0;
                geminiAccumCountParameters.MessageTypeToD1011 = 0;
                geminiAccumCountParameters.VibInputSetup = 0;
            }
            else
            {
                // Accum/Count for the 0xAB and 0xAC layouts: 17 bytes from offset 71, covering
                // offsets 71 through 87.
                Array.Resize(ref localBytes, 17);
                Array.ConstrainedCopy(fileReadBuffer, (71), localBytes, 0, localBytes.Length);
                if (!parameterChecking(localBytes, "Accum/Count"))
                {
                    MessageBox.Show("Configuration file\n" + "has invalid parameters", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    newMessageMessBox.Hide();
                    Refresh();
                    loadOrReset = tempLoadOrReset;
                    return;
                }
            }
            //Check Accelerometer parameters
            Array.Resize(ref localBytes, 4);
            // Accelerometer block: 4 bytes at offsets 88 through 91, checked for every layout.
            Array.ConstrainedCopy(fileReadBuffer, (88), localBytes, 0, localBytes.Length);
            if (!parameterChecking(localBytes, "Accelerometer"))
            {
                MessageBox.Show("Configuration file\n" + "has invalid parameters", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                newMessageMessBox.Hide();
                Refresh();
                loadOrReset = tempLoadOrReset;
                return;
            }

            //Check Speed & Heading parameters
            if (fileReadBuffer[0] == 0xAC)
            {
                // Only the 0xAC layout carries this extra Speed and Heading byte, at offset 92.
                Array.Resize(ref localBytes, 1);
                Array.Clear(localBytes, 0, localBytes.Length);
                Array.ConstrainedCopy(fileReadBuffer, 92, localBytes, 0, localBytes.Length);
                if (!parameterChecking(localBytes, "SpeedAndHeading"))
                {
                    MessageBox.Show("Configuration file\n" + "has invalid parameters", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    newMessageMessBox.Hide();
                    Refresh();
                    loadOrReset = tempLoadOrReset;
                    return;
                }
            }

            // All blocks passed, so a copy of the buffer is handed to updateParams, which keeps
            // later changes to fileReadBuffer out of that call. The form is then reset and
            // refilled, in that order.
            updateParams((byte[])fileReadBuffer.Clone());
            resetFormParameters();
            logWrite.generalLogWriting("LINE 4090");
            trackingModeRadioButton.Checked = true;
            // Checking the radio button alone does not run its click handler, so the handler is
            // called directly to apply tracking mode.
            trackingModeRadioButton_Click(this, EventArgs.Empty);

            // Shows the first tab once loading finishes.
            MineControl1.SelectedIndex = 0;

            // Refills the form controls; the IsOldParameter flags are checked only after this
            // call.
            updateFormParametersFromDevice(myESNVariable);
            // The range warning for IsOldParameter is shown only in Reduced or Theft mode.
            if (IsOldParameter == true)
            {
                if (modeOfOperation == Mode_Of_Operation.Reduced || modeOfOperation == Mode_Of_Operation.Theft)
                {
                    MessageBox.Show("Change of Location Range of < 100 meters is no longer valid.\nMinimum of 100 meters has been loaded into Program only and not saved to Configuration Profile.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // The motion distance warning for IsOldParameter1 is shown whatever the mode.
            if (IsOldParameter1 == true)
            {
                MessageBox.Show("Motion Distance of < 100 meters is no longer valid.\nMinimum of 100 meters has been loaded into Program only and not saved to Configuration Profile.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            newMessageMessBox.Hide();
            Refresh();
            // The flags are cleared again so a later load starts from false.
            IsOldParameter = false;
            IsOldParameter1 = false;
            // Restores the caller's loadOrReset, as every earlier exit does, so the interval
            // alerts work again after the load.
            loadOrReset = tempLoadOrReset;
        }
        #endregion

        #endregion
    }
}
