namespace SMARTONEB
{
    partial class programmingGeminisForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.unitsListView = new System.Windows.Forms.ListView();
            this.ESNColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.FWColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.COMSColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.resultColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.programmingProgressBar = new System.Windows.Forms.ProgressBar();
            this.statusLabel = new System.Windows.Forms.Label();
            this.closeButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // unitsListView
            // 
            this.unitsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ESNColumnHeader,
            this.FWColumnHeader,
            this.COMSColumnHeader,
            this.resultColumnHeader});
            this.unitsListView.FullRowSelect = true;
            this.unitsListView.GridLines = true;
            this.unitsListView.Location = new System.Drawing.Point(12, 12);
            this.unitsListView.Name = "unitsListView";
            this.unitsListView.Size = new System.Drawing.Size(400, 180);
            this.unitsListView.UseCompatibleStateImageBehavior = false;
            this.unitsListView.View = System.Windows.Forms.View.Details;
            // 
            // ESNColumnHeader
            // 
            this.ESNColumnHeader.Text = "ESN";
            this.ESNColumnHeader.Width = 80;
            // 
            // FWColumnHeader
            // 
            this.FWColumnHeader.Text = "FW Ver";
            this.FWColumnHeader.Width = 70;
            // 
            // COMSColumnHeader
            // 
            this.COMSColumnHeader.Text = "COM";
            this.COMSColumnHeader.Width = 90;
            // 
            // resultColumnHeader
            // 
            this.resultColumnHeader.Text = "Result";
            this.resultColumnHeader.Width = 150;
            // 
            // programmingProgressBar
            // 
            this.programmingProgressBar.Location = new System.Drawing.Point(12, 198);
            this.programmingProgressBar.Name = "programmingProgressBar";
            this.programmingProgressBar.Size = new System.Drawing.Size(400, 12);
            this.programmingProgressBar.Step = 1;
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(12, 220);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Text = "Programming...";
            // 
            // closeButton
            // 
            this.closeButton.Enabled = false;
            this.closeButton.Location = new System.Drawing.Point(337, 215);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // programmingGeminisForm
            // 
            this.ControlBox = false;
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.programmingProgressBar);
            this.Controls.Add(this.unitsListView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "programmingGeminisForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Programming";
            // Set after the caption and border: Mono otherwise takes the caption out of this size.
            this.ClientSize = new System.Drawing.Size(424, 250);
            this.Shown += new System.EventHandler(this.programmingGeminisForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ListView unitsListView;
        private System.Windows.Forms.ColumnHeader ESNColumnHeader;
        private System.Windows.Forms.ColumnHeader FWColumnHeader;
        private System.Windows.Forms.ColumnHeader COMSColumnHeader;
        private System.Windows.Forms.ColumnHeader resultColumnHeader;
        private System.Windows.Forms.ProgressBar programmingProgressBar;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Button closeButton;
    }
}
