/*
 * Extends the vibration settings dialog with three numeric rows for SmartOne C units:
 * accelerometer sensitivity and one- and two-axis thresholds. The constructor builds each
 * threshold from its whole and tenths parts, fills the rows and disables the rows that don't
 * apply. okButton_Click lets the base class store its values first, then copies the three rows
 * into the public fields for the caller.
 */
using System;

namespace SMARTONEB
{
    /// <summary>
    /// Edits the motion detection settings of SmartOne B (vibration sensor) and SmartOne C
    /// (accelerometer) units. When the listed units are all of one kind, only that kind's settings
    /// can be changed.
    /// </summary>
    public class accelerometerSettingsForm : vibrationSettingsForm
    {
        public string smartOneCSensorMotion;
        public decimal oneAxisSetting;
        public decimal twoAxesSetting;

        private System.Windows.Forms.NumericUpDown smartOneCSensitivityNUD;
        private System.Windows.Forms.NumericUpDown oneAxisNUD;
        private System.Windows.Forms.NumericUpDown twoAxesNUD;

        public accelerometerSettingsForm(bool anySmartOneB, bool anySmartOneC, string vibSensorMotion, string s1CMotion,
                                         decimal oneAxisInt, decimal oneAxisDec, decimal twoAxesInt, decimal twoAxesDec,
                                         decimal lackingVibMotion, decimal vibMotion)
            : base(vibSensorMotion, lackingVibMotion, vibMotion)
        {
            smartOneCSensorMotion = s1CMotion;
            // Whole part plus tenths: 3 and 5 give 3.5.
            oneAxisSetting = oneAxisInt + oneAxisDec / 10;
            twoAxesSetting = twoAxesInt + twoAxesDec / 10;
            decimal sensitivity;
            // When s1CMotion is not a number, TryParse leaves sensitivity at 0, so the row starts
            // at 0.
            decimal.TryParse(s1CMotion, out sensitivity);

            this.smartOneCSensitivityNUD = addRow("Accelerometer sensitivity (0 - 31):", sensitivity, 31, 0);
            this.oneAxisNUD = addRow("One axis threshold:", oneAxisSetting, 25.5m, 1);
            this.twoAxesNUD = addRow("Two axes threshold:", twoAxesSetting, 25.5m, 1);
            // With only SmartOne C units listed, the vibration row is disabled; with neither kind
            // listed, every row stays enabled.
            this.sensitivityNUD.Enabled = anySmartOneB || !anySmartOneC;
            this.smartOneCSensitivityNUD.Enabled = this.oneAxisNUD.Enabled = this.twoAxesNUD.Enabled = anySmartOneC || !anySmartOneB;
            this.Text = "Motion Detection Settings";
        }

        protected override void okButton_Click(object sender, EventArgs e)
        {
            base.okButton_Click(sender, e);
            // The cast drops any fraction before the value is turned back into text.
            smartOneCSensorMotion = ((int)smartOneCSensitivityNUD.Value).ToString();
            oneAxisSetting = oneAxisNUD.Value;
            twoAxesSetting = twoAxesNUD.Value;
        }
    }
}
