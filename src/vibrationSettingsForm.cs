/*
 * The constructor copies the incoming values into the public fields and builds one labelled box
 * per setting through addRow. Button placement and window sizing wait for Load, so they see the
 * final row count. OK is both the accept button and a DialogResult.OK button, so its click handler
 * copies the boxes into the fields before the modal dialog returns; Cancel leaves them as handed
 * in.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SMARTONEB
{
    /// <summary>
    /// Edits the SmartOne B vibration sensor settings. The values handed in stay in the public
    /// fields until OK copies the edited ones over them.
    /// </summary>
    public class vibrationSettingsForm : Form
    {
        public string vibrationSensorMotion;
        public decimal stateOfLackingVibrationMotion;
        public decimal stateOfVibrationMotion;

        protected NumericUpDown sensitivityNUD;
        private NumericUpDown vibrationNUD;
        private NumericUpDown lackingVibrationNUD;
        private Button okButton;
        private Button cancelButton;
        private int rows;

        public vibrationSettingsForm(string vibSensorMotion, decimal lackingVibMotion, decimal vibMotion)
        {
            vibrationSensorMotion = vibSensorMotion;
            stateOfLackingVibrationMotion = lackingVibMotion;
            stateOfVibrationMotion = vibMotion;
            // TryParse leaves sensitivity at 0 when the text is not a number, so the sensitivity
            // box then starts at 0.
            decimal sensitivity;
            decimal.TryParse(vibSensorMotion, out sensitivity);

            this.sensitivityNUD = addRow("Vibration sensor sensitivity (0 - 31):", sensitivity, 31, 0);
            this.vibrationNUD = addRow("State of vibration:", vibMotion, 255, 0);
            this.lackingVibrationNUD = addRow("State of lacking vibration:", lackingVibMotion, 255, 0);
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.okButton.Text = "OK";
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Click += okButton_Click;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Vibration Settings";
            this.Load += (sender, e) => placeButtons();
        }

        /// <summary>
        /// Adds one labelled number box below the rows already there.
        /// </summary>
        protected NumericUpDown addRow(string text, decimal value, decimal maximum, int decimalPlaces)
        {
            Label label = new Label();
            NumericUpDown box = new NumericUpDown();
            // Each row sits 28 pixels below the last: for the third row (rows = 2) the label's top
            // is 71 and the box's top is 68.
            label.Bounds = new Rectangle(12, 15 + rows * 28, 230, 16);
            label.Text = text;
            box.Bounds = new Rectangle(250, 12 + rows * 28, 70, 20);
            box.DecimalPlaces = decimalPlaces;
            box.Increment = decimalPlaces == 0 ? 1 : 0.1m;
            box.Maximum = maximum;
            // Maximum is set first because NumericUpDown throws when Value falls outside
            // Minimum..Maximum; a handed-in value above the maximum still throws here.
            box.Value = value;
            Controls.Add(label);
            Controls.Add(box);
            // placeButtons reads this count to put the buttons under the last row.
            rows++;
            return box;
        }

        private void placeButtons()
        {
            // With three rows the buttons sit at y 104, and the client area becomes 140 pixels
            // high.
            okButton.Bounds = new Rectangle(164, 20 + rows * 28, 75, 24);
            cancelButton.Bounds = new Rectangle(245, 20 + rows * 28, 75, 24);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            ClientSize = new Size(332, 56 + rows * 28);
        }

        protected virtual void okButton_Click(object sender, System.EventArgs e)
        {
            // The cast drops any fraction, and the value goes back as text, the same form in which
            // it was handed in.
            vibrationSensorMotion = ((int)sensitivityNUD.Value).ToString();
            stateOfVibrationMotion = vibrationNUD.Value;
            stateOfLackingVibrationMotion = lackingVibrationNUD.Value;
        }
    }
}
