/*
 * Shows a message in a dialog sized from its label, with the OK button shown or hidden by the
 * caller; a second constructor can align the text top-left. Load activates the form, and
 * activation then fits the window's inside to the label.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SMARTONEB {
    public partial class myMessageBox:Form {

        public Label myMessageBoxLabel;

        public myMessageBox(string message, string label, bool buttonShow)
            : base() {

            // Must run first: it creates the label and OK button that the following lines use.
            InitializeComponent();

            StartPosition = FormStartPosition.CenterParent;
            Text = label;
            myMessageBoxLabel.Text = message;
            Width = myMessageBoxLabel.Width;
            Height = myMessageBoxLabel.Height + 100;
            OKButton.Visible = buttonShow;
            Refresh();
        }

        public myMessageBox(string message, string label, bool buttonShow, int textAlignment) : base() {

            InitializeComponent();

            StartPosition = FormStartPosition.CenterParent;
            Text = label;
            myMessageBoxLabel.Text = message;
            Width = myMessageBoxLabel.Width;
            Height = myMessageBoxLabel.Height + 100;
            // Only 1 changes the alignment; any other value keeps the one from the designer
            // resources.
            if (textAlignment == 1) {
                myMessageBoxLabel.TextAlign = ContentAlignment.TopLeft;
            }
            OKButton.Visible = buttonShow;
            Refresh();
        }

        private void OKButton_Click(object sender, EventArgs e) {
            // Disposing the form closes it. The designer also makes this the Cancel button, so
            // Escape has the same effect.
            Dispose();
        }

        private void accelerometerFormButton_Click(object sender, EventArgs e) {
            Dispose();
        }

        private void myMessageBox_Load(object sender, EventArgs e) {
            Activate();
        }

        /// <summary>
        /// Activation sizes the inside of the window to exactly the label, dropping the extra 100
        /// pixels of height set in the constructor; the title bar comes on top of it.
        /// </summary>
        private void myMessageBox_Activated(object sender, EventArgs e) {
            ClientSize = myMessageBoxLabel.Size;
        }
    }
}
