/*
 * Event handlers for one page of a Windows Forms configuration form. They keep days/hours/minutes
 * interval fields within bounds and consistent with related intervals, rescale an area-distance
 * field when its unit changes, and rebuild the interval-message section when that mode is chosen.
 * While a handler rewrites linked controls, it usually detaches their ValueChanged handlers and
 * reattaches them afterwards, so its own writes do not start more validation. The insideCOLSquare*
 * fields hold one distance in four units. The ValueChanged and Click handlers fill those fields,
 * and the combo-box handler reads them back when the unit changes, using previousUnits to pick a
 * rounding direction.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SMARTONEB.Properties;

namespace SMARTONEB
{
	public partial class geminiConfigToolForm : Form
	{
		/// <summary>
		/// Validates the input interval (days, hours, minutes) against a 5-minute floor, a 45-day
		/// cap and the in-motion interval of the active mode, and shows one warning when a
		/// correction was made.
		/// </summary>
		private void inputInterval_NUD(object sender, EventArgs e)
		{
			// The floor applies only when days and hours are both zero: 0d 0h 3m becomes 0d 0h 5m,
			// while 0d 1h 3m is left alone.
			if (this.inputIntervalDaysNUD.Value == 0m && this.inputIntervalHoursNUD.Value == 0m && this.inputIntervalMinsNUD.Value < 5m)
			{
				this.inputIntervalMinsNUD.Value = 5m;
			}
			// Lowering a NumericUpDown Maximum below its current Value clamps the Value and raises
			// ValueChanged. Detaching first keeps those clamps from re-entering this method. When
			// resetInputPageCall is set, the handlers are neither detached nor reattached, so
			// subscriptions stay balanced.
			if (!this.resetInputPageCall)
			{
				this.inputIntervalDaysNUD.ValueChanged -= this.inputInterval_NUD;
				this.inputIntervalHoursNUD.ValueChanged -= this.inputInterval_NUD;
				this.inputIntervalMinsNUD.ValueChanged -= this.inputInterval_NUD;
			}
			// Only a change to the days field moves the hour and minute caps. Edits to hours or
			// minutes leave the caps as they were.
			if (sender.Equals(this.inputIntervalDaysNUD))
			{
				if (this.inputIntervalDaysNUD.Value >= 45m)
				{
					// From 45 days up, hours and minutes are capped at 0, so 45 days is the largest
					// total this field can hold.
					this.inputIntervalHoursNUD.Maximum = 0m;
					this.inputIntervalMinsNUD.Maximum = 0m;
				}
				else
				{
					// Below 45 days, the full ranges of 0–23 hours and 0–59 minutes are restored.
					this.inputIntervalHoursNUD.Maximum = 23m;
					this.inputIntervalMinsNUD.Maximum = 59m;
				}
			}
			// Same condition as the detach above, so each handler ends up attached exactly once.
			if (!this.resetInputPageCall)
			{
				this.inputIntervalDaysNUD.ValueChanged += this.inputInterval_NUD;
				this.inputIntervalHoursNUD.ValueChanged += this.inputInterval_NUD;
				this.inputIntervalMinsNUD.ValueChanged += this.inputInterval_NUD;
			}
			// The totals are in minutes: 45 days gives 45 × 1440 = 64800, which fits in a ushort
			// (max 65535). Example: input 0d 2h 0m = 120 and in-motion 0d 1h 30m = 90, so the
			// input fields are copied to 0/1/30. The handlers are attached again by this point, so
			// each copy that changes a value runs this method again.
			if (this.wMotionReportingRadioButton.Checked)
			{
				ushort undesiredStateMinutes = Convert.ToUInt16(this.inputIntervalDaysNUD.Value * 60m * 24m + this.inputIntervalHoursNUD.Value * 60m + this.inputIntervalMinsNUD.Value);
				ushort inMotionMinutes = Convert.ToUInt16(this.inMotionIntervalDaysNUD.Value * 60m * 24m + this.inMotionIntervalHoursNUD.Value * 60m + this.inMotionIntervalMinsNUD.Value);
				if (undesiredStateMinutes > inMotionMinutes)
				{
					this.errorFlaggedInMotLessThanUndState = true;
					this.logWrite.generalLogWriting("*102************************INVALID WARNING***********************************");
					this.inputIntervalDaysNUD.Value = this.inMotionIntervalDaysNUD.Value;
					this.inputIntervalHoursNUD.Value = this.inMotionIntervalHoursNUD.Value;
					this.inputIntervalMinsNUD.Value = this.inMotionIntervalMinsNUD.Value;
				}
			}
			// In relocation or change-of-location mode, the same rule is checked against the
			// outside-area in-motion interval instead.
			if (this.relocationModeRadioButton.Checked || this.changeOfLocationModeRadioButton.Checked)
			{
				ushort undesiredStateMinutes = Convert.ToUInt16(this.inputIntervalDaysNUD.Value * 60m * 24m + this.inputIntervalHoursNUD.Value * 60m + this.inputIntervalMinsNUD.Value);
				ushort outsideInMotionMinutes = Convert.ToUInt16(this.intervalOutsideCOLInMotionDaysNUD.Value * 60m * 24m + this.intervalOutsideCOLInMotionHoursNUD.Value * 60m + this.intervalOutsideCOLInMotionMinsNUD.Value);
				if (undesiredStateMinutes > outsideInMotionMinutes)
				{
					this.errorFlaggedInMotLessThanUndState = true;
					this.inputIntervalDaysNUD.Value = this.intervalOutsideCOLInMotionDaysNUD.Value;
					this.inputIntervalHoursNUD.Value = this.intervalOutsideCOLInMotionHoursNUD.Value;
					this.inputIntervalMinsNUD.Value = this.intervalOutsideCOLInMotionMinsNUD.Value;
				}
			}
			// The error flag collects hits from both checks and from re-entrant calls. It is
			// cleared only here, so a flag set while readyToShowError is false stays set until a
			// later call can show the message.
			if (this.readyToShowError)
			{
				if (this.errorFlaggedInMotLessThanUndState)
				{
					this.displayMessage("It is invalid to have the Undesired State Interval greater than the In Motion interval.", "Invalid Parameter Alert");
				}
				this.errorFlaggedInMotLessThanUndState = false;
			}
		}

		/// <summary>
		/// Mirrors the checkbox onto the panel's Enabled state. When the panel is disabled, the
		/// inside-area interval is reset to 1 day, 0 hours, 0 minutes.
		/// </summary>
		private void insideCOLIntervalEnabledCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			this.insideCOLIntervalNumericPanel.Enabled = this.insideCOLIntervalEnabledCheckBox.Checked;
			if (!this.insideCOLIntervalNumericPanel.Enabled)
			{
				// The intervalInsideCOL_NUD handlers are detached so the reset values skip the
				// cross-field corrections and messages that method makes.
				this.intervalInsideCOLDaysNUD.ValueChanged -= this.intervalInsideCOL_NUD;
				this.intervalInsideCOLHoursNUD.ValueChanged -= this.intervalInsideCOL_NUD;
				this.intervalInsideCOLMinsNUD.ValueChanged -= this.intervalInsideCOL_NUD;
				// An exception from any assignment, such as a value outside a control's current
				// range, is swallowed and the remaining assignments are skipped. The handlers are
				// still reattached below.
				try
				{
					this.intervalInsideCOLDaysNUD.Value = 1;
					this.intervalInsideCOLHoursNUD.Value = 0;
					this.intervalInsideCOLMinsNUD.Value = 0;
				}
				catch (Exception)
				{
				}
				this.intervalInsideCOLDaysNUD.ValueChanged += this.intervalInsideCOL_NUD;
				this.intervalInsideCOLHoursNUD.ValueChanged += this.intervalInsideCOL_NUD;
				this.intervalInsideCOLMinsNUD.ValueChanged += this.intervalInsideCOL_NUD;
			}
		}

		/// <summary>
		/// Reconfigures insideSquareDistanceNUD for the newly selected unit, loading the stored
		/// distance for that unit from the insideCOLSquare* fields. Limits differ by mode. With
		/// continuous GPS the minimums are 18 m, 20 yd, 0.011 mi and 0.018 km; otherwise they are
		/// 200 m, 219 yd, 0.125 mi and 0.2 km. Maximums are 65535 m, 71669 yd (65535 / 0.9144 =
		/// 71669.6), 40.721 mi (65535 / 1609.344 = 40.7217) and 65.535 km. An unlisted unit changes
		/// nothing.
		/// </summary>
		private void insideSquareMetersFeetComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
// The continuous-GPS branch and the else branch run the same steps and differ only in their
// minimums.
if (checkBoxContinousGPSMode.Checked)
			{
			
			if (this.insideSquareDistanceComboBox.SelectedItem.ToString() == "meters")
			{
				// Coming from yards, the stored meters are raised to the minimum and rounded up,
				// so a yard value at the lower edge does not land below the meter minimum.
				if (this.previousUnits == "yards")
				{
					this.insideSquareDistanceNUD.Minimum = 18m;
                    if (this.insideCOLSquareMeters < 18d)    
                    {
                        this.insideCOLSquareMeters = 18.0;
					}
					// Example: 219 yd × 0.9144 = 200.25 m, and Ceiling gives 201.
					this.insideSquareDistanceNUD.Value = Convert.ToDecimal(Math.Ceiling(this.insideCOLSquareMeters));
					this.insideSquareDistanceNUD.Maximum = 65535m;
				}
				else
				{
					// Otherwise Maximum is widened before Value is written, because setting Value
					// outside Minimum..Maximum throws. Setting Minimum afterwards silently lifts
					// any floored value that falls below it.
					this.insideSquareDistanceNUD.Maximum = 65535m;
					this.insideSquareDistanceNUD.Value = Convert.ToDecimal(Math.Floor(this.insideCOLSquareMeters));
                    this.insideSquareDistanceNUD.Minimum = 18m;
				}
				this.insideSquareDistanceNUD.Increment = decimal.One;
				this.insideSquareDistanceNUD.DecimalPlaces = 0;
				// previousUnits records the unit just applied. The meters and kilometers branches
				// use it to choose between Ceiling and Floor.
				this.previousUnits = this.insideSquareDistanceComboBox.SelectedItem.ToString();
				return;
			}
			if (this.insideSquareDistanceComboBox.SelectedItem.ToString() == "yards")
			{
				this.insideSquareDistanceNUD.Maximum = 71669m;
				this.insideSquareDistanceNUD.Value = Convert.ToDecimal(Math.Floor(this.insideCOLSquareYards));
                this.insideSquareDistanceNUD.Minimum = 20m;
				this.insideSquareDistanceNUD.DecimalPlaces = 0;
				this.insideSquareDistanceNUD.Increment = decimal.One;
				this.previousUnits = this.insideSquareDistanceComboBox.SelectedItem.ToString();
				return;
			}
			if (this.insideSquareDistanceComboBox.SelectedItem.ToString() == "miles")
			{
				this.insideSquareDistanceNUD.DecimalPlaces = 3;
                this.insideSquareDistanceNUD.Minimum = 11m / 1000m;
				// Miles are rounded up to three decimals: 0.1242 mi becomes 0.125.
				this.insideSquareDistanceNUD.Value = Convert.ToDecimal(Math.Ceiling(this.insideCOLSquareMiles * 1000.0) / 1000.0);
				this.insideSquareDistanceNUD.Maximum = 40721m / 1000m;
				// 0.0006213712 mi is one meter (1 / 1609.344), so each step moves the value by
				// about a meter.
				this.insideSquareDistanceNUD.Increment = 6213712m / 10000000000m;
				this.previousUnits = this.insideSquareDistanceComboBox.SelectedItem.ToString();
				return;
			}
			if (this.insideSquareDistanceComboBox.SelectedItem.ToString() == "kilometers")
			{
				this.insideSquareDistanceNUD.DecimalPlaces = 3;
				// Coming from meters or yards, kilometers round up at three decimals, which keeps
				// a value at the smaller unit's minimum from dropping below this minimum. From
				// other units they round down.
				if (this.previousUnits == "meters" || this.previousUnits == "yards")
				{
                    this.insideSquareDistanceNUD.Minimum = 18m / 1000m;
					this.insideSquareDistanceNUD.Value = Convert.ToDecimal(Math.Ceiling(this.insideCOLSquareKilometers * 1000.0) / 1000.0);
					this.insideSquareDistanceNUD.Maximum = 65535m / 1000m;
				}
				else
				{
					this.insideSquareDistanceNUD.Maximum = 65535m / 1000m;
					this.insideSquareDistanceNUD.Value = Convert.ToDecimal(Math.Floor(this.insideCOLSquareKilometers * 1000.0) / 1000.0);
                    this.insideSquareDistanceNUD.Minimum = 18m / 1000m;
				}
				this.insideSquareDistanceNUD.Increment = 1m / 1000m;
				this.previousUnits = this.insideSquareDistanceComboBox.SelectedItem.ToString();
				return;
			}
			}
			else
			{
			if (this.insideSquareDistanceComboBox.SelectedItem.ToString() == "meters")
			{
				if (this.previousUnits == "yards")
				{
					// Same sequence as the GPS branch, with the higher 200 m floor.
					this.insideSquareDistanceNUD.Minimum = 200m;
					if (this.insideCOLSquareMeters < 200.0)
					{
						this.insideCOLSquareMeters = 200.0;
					}
					this.insideSquareDistanceNUD.Value = Convert.ToDecimal(Math.Ceiling(this.insideCOLSquareMeters));
					this.insideSquareDistanceNUD.Maximum = 65535m;
				}
				else
				{
					this.insideSquareDistanceNUD.Maximum = 65535m;
					this.insideSquareDistanceNUD.Value = Convert.ToDecimal(Math.Floor(this.insideCOLSquareMeters));
					this.insideSquareDistanceNUD.Minimum = 200m;
				}
				this.insideSquareDistanceNUD.Increment = decimal.One;
				this.insideSquareDistanceNUD.DecimalPlaces = 0;
				this.previousUnits = this.insideSquareDistanceComboBox.SelectedItem.ToString();
				return;
			}
			if (this.insideSquareDistanceComboBox.SelectedItem.ToString() == "yards")
			{
				// The yard maximum matches the 65535 m cap. The 219 yd minimum is the first whole
				// yard at or above 200 m (218.7 yd).
				this.insideSquareDistanceNUD.Maximum = 71669m;
				this.insideSquareDistanceNUD.Value = Convert.ToDecimal(Math.Floor(this.insideCOLSquareYards));
				this.insideSquareDistanceNUD.Minimum = 219m;
				this.insideSquareDistanceNUD.DecimalPlaces = 0;
				this.insideSquareDistanceNUD.Increment = decimal.One;
				this.previousUnits = this.insideSquareDistanceComboBox.SelectedItem.ToString();
				return;
			}
			if (this.insideSquareDistanceComboBox.SelectedItem.ToString() == "miles")
			{
				this.insideSquareDistanceNUD.DecimalPlaces = 3;
				// 0.125 mi is about 201 m, the first value of three decimals at or above 200 m.
				this.insideSquareDistanceNUD.Minimum = 125m / 1000m;
				this.insideSquareDistanceNUD.Value = Convert.ToDecimal(Math.Ceiling(this.insideCOLSquareMiles * 1000.0) / 1000.0);
				this.insideSquareDistanceNUD.Maximum = 40721m / 1000m;
				this.insideSquareDistanceNUD.Increment = 6213712m / 10000000000m;
				this.previousUnits = this.insideSquareDistanceComboBox.SelectedItem.ToString();
				return;
			}
			if (this.insideSquareDistanceComboBox.SelectedItem.ToString() == "kilometers")
			{
				this.insideSquareDistanceNUD.DecimalPlaces = 3;
				// Same rounding choice as the GPS branch, with a 0.2 km floor matching the 200 m
				// minimum.
				if (this.previousUnits == "meters" || this.previousUnits == "yards")
				{
					this.insideSquareDistanceNUD.Minimum = 2m / 10m;
					this.insideSquareDistanceNUD.Value = Convert.ToDecimal(Math.Ceiling(this.insideCOLSquareKilometers * 1000.0) / 1000.0);
					this.insideSquareDistanceNUD.Maximum = 65535m / 1000m;
				}
				else
				{
					this.insideSquareDistanceNUD.Maximum = 65535m / 1000m;
					this.insideSquareDistanceNUD.Value = Convert.ToDecimal(Math.Floor(this.insideCOLSquareKilometers * 1000.0) / 1000.0);
					this.insideSquareDistanceNUD.Minimum = 2m / 10m;
				}
				this.insideSquareDistanceNUD.Increment = 1m / 1000m;
				this.previousUnits = this.insideSquareDistanceComboBox.SelectedItem.ToString();
				return;
			}
			}
		}

		/// <summary>
		/// Stores the field's current value in all four units, using the selected unit as the
		/// source. The body is the same as insideSquareMetersFeetNUD_ValueChanged, so a click and a
		/// value change leave identical fields.
		/// </summary>
		private void insideSquareMetersFeetNUD_Click(object sender, EventArgs e)
		{
			if (this.insideSquareDistanceComboBox.SelectedItem.ToString() == "meters")
			{
				// Example: 1000 m gives 1093.61 yd, 1 km and 0.6214 mi.
				this.insideCOLSquareMeters = (double)this.insideSquareDistanceNUD.Value;
				this.insideCOLSquareYards = (double)this.insideSquareDistanceNUD.Value / 0.9144;
				this.insideCOLSquareKilometers = (double)this.insideSquareDistanceNUD.Value * 0.001;
				this.insideCOLSquareMiles = (double)this.insideSquareDistanceNUD.Value / 1609.344;
				return;
			}
			if (this.insideSquareDistanceComboBox.SelectedItem.ToString() == "yards")
			{
				this.insideCOLSquareYards = (double)this.insideSquareDistanceNUD.Value;
				this.insideCOLSquareMeters = (double)this.insideSquareDistanceNUD.Value * 0.9144;
				this.insideCOLSquareKilometers = (double)this.insideSquareDistanceNUD.Value / 1093.613;
				this.insideCOLSquareMiles = (double)this.insideSquareDistanceNUD.Value / 1760.0;
				return;
			}
			if (this.insideSquareDistanceComboBox.SelectedItem.ToString() == "kilometers")
			{
				this.insideCOLSquareKilometers = (double)this.insideSquareDistanceNUD.Value;
				this.insideCOLSquareMeters = (double)this.insideSquareDistanceNUD.Value * 1000.0;
				this.insideCOLSquareYards = (double)this.insideSquareDistanceNUD.Value * 1093.613;
				this.insideCOLSquareMiles = (double)this.insideSquareDistanceNUD.Value / 1.609344;
				return;
			}
			if (this.insideSquareDistanceComboBox.SelectedItem.ToString() == "miles")
			{
				this.insideCOLSquareMiles = (double)this.insideSquareDistanceNUD.Value;
				this.insideCOLSquareYards = (double)this.insideSquareDistanceNUD.Value * 1760.0;
				this.insideCOLSquareMeters = (double)this.insideSquareDistanceNUD.Value * 1609.344;
				this.insideCOLSquareKilometers = (double)this.insideSquareDistanceNUD.Value * 1.609344;
			}
		}

		/// <summary>
		/// Recomputes all four insideCOLSquare* fields from the field's value in the currently
		/// selected unit. The combo-box handler reads them on its next unit change. The combo box's
		/// SelectedItem is read here, so it has to match the unit the value is shown in.
		/// </summary>
		private void insideSquareMetersFeetNUD_ValueChanged(object sender, EventArgs e)
		{
			if (this.insideSquareDistanceComboBox.SelectedItem.ToString() == "meters")
			{
				this.insideCOLSquareMeters = (double)this.insideSquareDistanceNUD.Value;
				this.insideCOLSquareYards = (double)this.insideSquareDistanceNUD.Value / 0.9144;
				this.insideCOLSquareKilometers = (double)this.insideSquareDistanceNUD.Value * 0.001;
				this.insideCOLSquareMiles = (double)this.insideSquareDistanceNUD.Value / 1609.344;
				return;
			}
			if (this.insideSquareDistanceComboBox.SelectedItem.ToString() == "yards")
			{
				this.insideCOLSquareYards = (double)this.insideSquareDistanceNUD.Value;
				this.insideCOLSquareMeters = (double)this.insideSquareDistanceNUD.Value * 0.9144;
				this.insideCOLSquareKilometers = (double)this.insideSquareDistanceNUD.Value / 1093.613;
				this.insideCOLSquareMiles = (double)this.insideSquareDistanceNUD.Value / 1760.0;
				return;
			}
			if (this.insideSquareDistanceComboBox.SelectedItem.ToString() == "kilometers")
			{
				this.insideCOLSquareKilometers = (double)this.insideSquareDistanceNUD.Value;
				this.insideCOLSquareMeters = (double)this.insideSquareDistanceNUD.Value * 1000.0;
				this.insideCOLSquareYards = (double)this.insideSquareDistanceNUD.Value * 1093.613;
				this.insideCOLSquareMiles = (double)this.insideSquareDistanceNUD.Value / 1.609344;
				return;
			}
			if (this.insideSquareDistanceComboBox.SelectedItem.ToString() == "miles")
			{
				this.insideCOLSquareMiles = (double)this.insideSquareDistanceNUD.Value;
				this.insideCOLSquareYards = (double)this.insideSquareDistanceNUD.Value * 1760.0;
				this.insideCOLSquareMeters = (double)this.insideSquareDistanceNUD.Value * 1609.344;
				this.insideCOLSquareKilometers = (double)this.insideSquareDistanceNUD.Value * 1.609344;
			}
		}

		/// <summary>
		/// Validates the inside-area message interval and corrects three dependent intervals to fit
		/// it. In Reduced mode, the outside in-motion interval must not exceed it. In Theft mode,
		/// in-motion must stay below at-rest (when at-rest is enabled), or else must not exceed the
		/// inside interval. The position-check interval must never exceed it. All messages are
		/// collected and shown together.
		/// </summary>
		private void intervalInsideCOL_NUD(object sender, EventArgs e)
		{
			StringBuilder stringBuilder = new StringBuilder("");
			// Detaches the handlers of all four linked interval groups, this method included, so
			// the corrections below do not start further validation or re-enter here.
			this.intervalOutsideCOLInMotionDaysNUD.ValueChanged -= this.intervalOutsideCOLInMotion_NUD;
			this.intervalOutsideCOLInMotionHoursNUD.ValueChanged -= this.intervalOutsideCOLInMotion_NUD;
			this.intervalOutsideCOLInMotionMinsNUD.ValueChanged -= this.intervalOutsideCOLInMotion_NUD;
			this.intervalInsideCOLDaysNUD.ValueChanged -= this.intervalInsideCOL_NUD;
			this.intervalInsideCOLHoursNUD.ValueChanged -= this.intervalInsideCOL_NUD;
			this.intervalInsideCOLMinsNUD.ValueChanged -= this.intervalInsideCOL_NUD;
			this.intervalOutsideCOLAtRestDaysNUD.ValueChanged -= this.intervalOutsideCOLAtRest_NUD;
			this.intervalOutsideCOLAtRestHoursNUD.ValueChanged -= this.intervalOutsideCOLAtRest_NUD;
			this.intervalOutsideCOLAtRestMinsNUD.ValueChanged -= this.intervalOutsideCOLAtRest_NUD;
			this.COLDeterminationIntervalDaysNUD.ValueChanged -= this.COLDeterminationInterval_NUD;
			this.COLDeterminationIntervalHoursNUD.ValueChanged -= this.COLDeterminationInterval_NUD;
			this.COLDeterminationIntervalMinsNUD.ValueChanged -= this.COLDeterminationInterval_NUD;
			// An exception from any step ends the checks silently. The totals are still recorded
			// and the handlers reattached after the catch.
			try
			{
				if (sender.Equals(this.intervalInsideCOLDaysNUD))
				{
					// The same 45-day cap as the input interval: from 45 days up, hours and
					// minutes are forced to 0.
					if (this.intervalInsideCOLDaysNUD.Value >= 45m)
					{
						this.intervalInsideCOLHoursNUD.Maximum = 0m;
						this.intervalInsideCOLMinsNUD.Maximum = 0m;
					}
					else
					{
						this.intervalInsideCOLHoursNUD.Maximum = 23m;
						this.intervalInsideCOLMinsNUD.Maximum = 59m;
					}
				}
                // When days and hours are both zero, fewer than 35 minutes is raised to 35.
                if (this.intervalInsideCOLDaysNUD.Value == 0m && this.intervalInsideCOLHoursNUD.Value == 0m && this.intervalInsideCOLMinsNUD.Value < 35m)
				{
                    this.intervalInsideCOLMinsNUD.Value = 35m;
				}
				// Every total is converted to minutes (days × 1440 + hours × 60 + minutes) so
				// intervals can be compared directly.
				decimal outsideInMotionMinutes = this.intervalOutsideCOLInMotionDaysNUD.Value * 24m * 60m + this.intervalOutsideCOLInMotionHoursNUD.Value * 60m + this.intervalOutsideCOLInMotionMinsNUD.Value;
				decimal outsideAtRestMinutes = this.intervalOutsideCOLAtRestDaysNUD.Value * 24m * 60m + this.intervalOutsideCOLAtRestHoursNUD.Value * 60m + this.intervalOutsideCOLAtRestMinsNUD.Value;
				decimal positionCheckMinutes = this.COLDeterminationIntervalDaysNUD.Value * 24m * 60m + this.COLDeterminationIntervalHoursNUD.Value * 60m + this.COLDeterminationIntervalMinsNUD.Value;
				decimal insideIntervalMinutes = this.intervalInsideCOLDaysNUD.Value * 24m * 60m + this.intervalInsideCOLHoursNUD.Value * 60m + this.intervalInsideCOLMinsNUD.Value;
				// A total of zero is replaced by CONST_Int.MINUTE_DAY before the comparisons
				// below.
				if (insideIntervalMinutes == 0m)
				{
					insideIntervalMinutes = CONST_Int.MINUTE_DAY;
				}
				// The in-motion interval is copied from the inside interval. The in-motion days
				// handler is detached, so its hour and minute caps are not recomputed
				// automatically. Caps of 0 left from an earlier 45-day value are raised to 23/59
				// before the hours and minutes are written, otherwise those writes would throw.
				if (this.modeOfOperation == Mode_Of_Operation.Reduced && outsideInMotionMinutes > insideIntervalMinutes)
				{
					stringBuilder.AppendLine("It is invalid to have the In Motion Interval larger than the Message Interval inside Change of Location Area.");
					this.intervalOutsideCOLInMotionDaysNUD.Value = this.intervalInsideCOLDaysNUD.Value;
					if (this.intervalOutsideCOLInMotionHoursNUD.Maximum == 0m || this.intervalOutsideCOLInMotionMinsNUD.Maximum == 0m)
					{
						if (this.intervalInsideCOLDaysNUD.Value > 0m || this.intervalInsideCOLHoursNUD.Value > 0m || this.intervalInsideCOLMinsNUD.Value > 0m)
						{
							this.intervalOutsideCOLInMotionHoursNUD.Maximum = 23m;
							this.intervalOutsideCOLInMotionMinsNUD.Maximum = 59m;
						}
					}
					this.intervalOutsideCOLInMotionHoursNUD.Value = this.intervalInsideCOLHoursNUD.Value;
					this.intervalOutsideCOLInMotionMinsNUD.Value = this.intervalInsideCOLMinsNUD.Value;
				}
				// The at-rest comparison applies only when outsideCOLAtRestIntervalCheckBox is
				// checked, and it is tested before the comparison with the inside interval.
				if (this.modeOfOperation == Mode_Of_Operation.Theft && ((outsideInMotionMinutes >= outsideAtRestMinutes && this.outsideCOLAtRestIntervalCheckBox.Checked) || outsideInMotionMinutes > insideIntervalMinutes))
				{
					if (outsideInMotionMinutes >= outsideAtRestMinutes && this.outsideCOLAtRestIntervalCheckBox.Checked)
					{
						stringBuilder.AppendLine("It is invalid to have the In Motion Interval greater than or equal to the At Rest Interval.");
						// In-motion is set to one minute below at-rest and split back into days,
						// hours and minutes. Example: 2d 0h 0m = 2880 becomes 2879 = 1d 23h 59m,
						// and 0d 1h 0m = 60 becomes 0d 0h 59m. An at-rest total of 0 is left at 0.
						if (outsideAtRestMinutes > 0m)
						{
							outsideAtRestMinutes -= 1m;
						}
						this.intervalOutsideCOLInMotionDaysNUD.Value = Math.Floor(outsideAtRestMinutes / 24m / 60m);
						if (this.intervalOutsideCOLInMotionHoursNUD.Maximum == 0m || this.intervalOutsideCOLInMotionMinsNUD.Maximum == 0m)
						{
							if (this.intervalOutsideCOLAtRestDaysNUD.Value > 0m || this.intervalOutsideCOLAtRestHoursNUD.Value > 0m || this.intervalOutsideCOLAtRestMinsNUD.Value > 0m)
							{
								this.intervalOutsideCOLInMotionHoursNUD.Maximum = 23m;
								this.intervalOutsideCOLInMotionMinsNUD.Maximum = 59m;
							}
						}
						this.intervalOutsideCOLInMotionHoursNUD.Value = Math.Floor((outsideAtRestMinutes - this.intervalOutsideCOLInMotionDaysNUD.Value * 24m * 60m) / 60m);
						this.intervalOutsideCOLInMotionMinsNUD.Value = Math.Floor(outsideAtRestMinutes - this.intervalOutsideCOLInMotionDaysNUD.Value * 24m * 60m - this.intervalOutsideCOLInMotionHoursNUD.Value * 60m);
					}
					else
					{
						// Only the comparison with the inside interval failed here, so in-motion
						// is copied from the inside interval with the same cap restore.
						stringBuilder.AppendLine("It is invalid to have the Outside In Motion Interval larger than the inside At Rest Message Interval inside Change of Location Area.");
						this.intervalOutsideCOLInMotionDaysNUD.Value = this.intervalInsideCOLDaysNUD.Value;
						if (this.intervalOutsideCOLInMotionHoursNUD.Maximum == 0m || this.intervalOutsideCOLInMotionMinsNUD.Maximum == 0m)
						{
							if (this.intervalInsideCOLDaysNUD.Value > 0m || this.intervalInsideCOLHoursNUD.Value > 0m || this.intervalInsideCOLMinsNUD.Value > 0m)
							{
								this.intervalOutsideCOLInMotionHoursNUD.Maximum = 23m;
								this.intervalOutsideCOLInMotionMinsNUD.Maximum = 59m;
							}
						}
						this.intervalOutsideCOLInMotionHoursNUD.Value = this.intervalInsideCOLHoursNUD.Value;
						this.intervalOutsideCOLInMotionMinsNUD.Value = this.intervalInsideCOLMinsNUD.Value;
					}
				}
				// Runs in every mode. The position-check interval is copied from the inside
				// interval, restoring its caps first as above.
				if (positionCheckMinutes > insideIntervalMinutes)
				{
					stringBuilder.AppendLine("It is invalid to have the Position Check Interval larger than the Message Interval inside Change of Location Area.");
					this.COLDeterminationIntervalDaysNUD.Value = this.intervalInsideCOLDaysNUD.Value;
					if (this.COLDeterminationIntervalHoursNUD.Maximum == 0m || this.COLDeterminationIntervalMinsNUD.Maximum == 0m)
					{
						if (this.intervalInsideCOLDaysNUD.Value > 0m || this.intervalInsideCOLHoursNUD.Value > 0m || this.intervalInsideCOLMinsNUD.Value > 0m)
						{
							this.COLDeterminationIntervalHoursNUD.Maximum = 23m;
							this.COLDeterminationIntervalMinsNUD.Maximum = 59m;
						}
					}
					this.COLDeterminationIntervalHoursNUD.Value = this.intervalInsideCOLHoursNUD.Value;
					this.COLDeterminationIntervalMinsNUD.Value = this.intervalInsideCOLMinsNUD.Value;
				}
				// Messages are suppressed while loadOrReset is set. Otherwise newMessageMessBox is
				// hidden and the form repainted, so the corrected values are drawn before the
				// combined message is shown.
				if (!this.loadOrReset && stringBuilder.ToString() != "")
				{
					newMessageMessBox.Hide();

                    this.Refresh();
					this.displayMessage(stringBuilder.ToString(), "Invalid Settings Alert");
				}
			}
			catch (Exception)
			{
			}
			// The totals are recorded after all corrections and outside the try, so they reflect
			// the final control values even when a step threw.
			this.last_COL_In_Motion_time_in_minutes = this.intervalOutsideCOLInMotionDaysNUD.Value * 24m * 60m + this.intervalOutsideCOLInMotionHoursNUD.Value * 60m + this.intervalOutsideCOLInMotionMinsNUD.Value;
			this.last_COL_At_Rest_time_in_minutes = this.intervalOutsideCOLAtRestDaysNUD.Value * 24m * 60m + this.intervalOutsideCOLAtRestHoursNUD.Value * 60m + this.intervalOutsideCOLAtRestMinsNUD.Value;
			this.last_COL_Determination_time_in_minutes = this.COLDeterminationIntervalDaysNUD.Value * 24m * 60m + this.COLDeterminationIntervalHoursNUD.Value * 60m + this.COLDeterminationIntervalMinsNUD.Value;
			this.last_COL_Interval_Inside_time_in_minutes = this.intervalInsideCOLDaysNUD.Value * 24m * 60m + this.intervalInsideCOLHoursNUD.Value * 60m + this.intervalInsideCOLMinsNUD.Value;
			// Reattaches the twelve handlers detached at the start. Each detach has a matching
			// attach here, so repeated calls do not stack subscriptions.
			this.intervalOutsideCOLInMotionDaysNUD.ValueChanged += this.intervalOutsideCOLInMotion_NUD;
			this.intervalOutsideCOLInMotionHoursNUD.ValueChanged += this.intervalOutsideCOLInMotion_NUD;
			this.intervalOutsideCOLInMotionMinsNUD.ValueChanged += this.intervalOutsideCOLInMotion_NUD;
			this.intervalInsideCOLDaysNUD.ValueChanged += this.intervalInsideCOL_NUD;
			this.intervalInsideCOLHoursNUD.ValueChanged += this.intervalInsideCOL_NUD;
			this.intervalInsideCOLMinsNUD.ValueChanged += this.intervalInsideCOL_NUD;
			this.intervalOutsideCOLAtRestDaysNUD.ValueChanged += this.intervalOutsideCOLAtRest_NUD;
			this.intervalOutsideCOLAtRestHoursNUD.ValueChanged += this.intervalOutsideCOLAtRest_NUD;
			this.intervalOutsideCOLAtRestMinsNUD.ValueChanged += this.intervalOutsideCOLAtRest_NUD;
			this.COLDeterminationIntervalDaysNUD.ValueChanged += this.COLDeterminationInterval_NUD;
			this.COLDeterminationIntervalHoursNUD.ValueChanged += this.COLDeterminationInterval_NUD;
			this.COLDeterminationIntervalMinsNUD.ValueChanged += this.COLDeterminationInterval_NUD;
		}

		/// <summary>
		/// Acts only when the radio button becomes checked. It lays out the interval controls and
		/// loads a single default 0d 12h 0m location interval.
		/// </summary>
		private void intervalMessageRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (this.intervalMessageRadioButton.Checked)
			{
				this.timeIntervalListBox.Sorted = false;
				this.daysNUD.Visible = true;
				this.minsNUD.Enabled = true;
				this.hoursNUD.Enabled = true;
				this.daysLabel.Visible = true;
				this.hoursLabel.Enabled = true;
				this.minsLabel.Enabled = true;
				// The list box is sized to one item row plus 18 pixels. The remove and clear
				// buttons sit 6 pixels below it, and the group box wraps around them.
				this.timeIntervalListBox.Size = new Size(this.addButton.Location.X + this.addButton.Width - 11, 18 + this.timeIntervalListBox.ItemHeight);
				this.removeButton.Location = new Point(this.daysNUD.Location.X, this.timeIntervalListBox.Location.Y + this.timeIntervalListBox.Size.Height + 6);
				this.clearButton.Location = new Point(this.removeButton.Location.X + this.removeButton.Size.Width + 6, this.removeButton.Location.Y);
				this.messageIntervalGroupBox.Size = new Size(this.addButton.Location.X + this.addButton.Width + 11, this.removeButton.Location.Y + this.removeButton.Size.Height + 10);
				this.messageIntervalGroupBox.Text = "Interval";
				this.messageListBox.Text = "Add Message Interval to enable Location messages";
				this.GMT_ModeChanged();
				// The index is reset and clearButton_Click is called before the 12-hour value is
				// set. That way addButton_Click runs with locationRadioButton checked and reads 0d
				// 12h 0m.
				this.timeIntervalArrayIndex = 0;
				this.clearButton_Click(this, EventArgs.Empty);
				this.locationRadioButton.Checked = true;
				this.daysNUD.Value = 0m;
				this.hoursNUD.Value = 12m;
				this.minsNUD.Value = 0m;
				this.addButton_Click(this, EventArgs.Empty);
				this.TimesOfDay_Panel.Visible = false;
				this.TimeOfDay_CB.Checked = false;
				// Called directly so the time-of-day handler runs even when the box was already
				// unchecked and setting Checked raised no event.
				this.TimeOfDay_CB_CheckedChanged(this, EventArgs.Empty);
			}
		}
	}
}
