/*
 * Fixed-size dialog showing the product name and version, closed with OK, which Enter also
 * presses, returning DialogResult.OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SMARTONEB
{
    /// <summary>
    /// Shows the name and version of the program.
    /// </summary>
    public class AboutBox1 : Form
    {
        private Label aboutLabel;
        private Button okButton;

        public AboutBox1()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.aboutLabel = new Label();
            this.okButton = new Button();
            this.aboutLabel.Bounds = new Rectangle(12, 12, 296, 60);
            this.aboutLabel.Text = Application.ProductName + "\nVersion " + Application.ProductVersion;
            this.okButton.Bounds = new Rectangle(233, 80, 75, 24);
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Text = "OK";
            this.AcceptButton = this.okButton;
            this.ClientSize = new Size(320, 116);
            this.Controls.Add(this.aboutLabel);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About " + Application.ProductName;
        }
    }
}
