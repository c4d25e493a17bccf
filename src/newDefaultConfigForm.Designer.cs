namespace SMARTONEB {
    partial class newDefaultConfigForm {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label newDefaultConfigFormTopLabel;
        private System.Windows.Forms.Label newDefaultConfigForm2ndLabel;
        private System.Windows.Forms.Label newDefaultConfigForm3rdLabel;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(newDefaultConfigForm));
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.newDefaultConfigFormTopLabel = new System.Windows.Forms.Label();
            this.newDefaultConfigForm2ndLabel = new System.Windows.Forms.Label();
            this.newDefaultConfigForm3rdLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.okButton.Location = new System.Drawing.Point(104, 85);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.Text = "Yes";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.No;
            this.cancelButton.Location = new System.Drawing.Point(185, 85);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.Text = "No";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // newDefaultConfigFormTopLabel
            // 
            this.newDefaultConfigFormTopLabel.AutoSize = true;
            this.newDefaultConfigFormTopLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.newDefaultConfigFormTopLabel.Location = new System.Drawing.Point(22, 18);
            this.newDefaultConfigFormTopLabel.Name = "newDefaultConfigFormTopLabel";
            this.newDefaultConfigFormTopLabel.Size = new System.Drawing.Size(321, 13);
            this.newDefaultConfigFormTopLabel.Text = "All SMARTONE Configuration Software Settings Will Be";
            // 
            // newDefaultConfigForm2ndLabel
            // 
            this.newDefaultConfigForm2ndLabel.AutoSize = true;
            this.newDefaultConfigForm2ndLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.newDefaultConfigForm2ndLabel.Location = new System.Drawing.Point(91, 34);
            this.newDefaultConfigForm2ndLabel.Name = "newDefaultConfigForm2ndLabel";
            this.newDefaultConfigForm2ndLabel.Size = new System.Drawing.Size(182, 13);
            this.newDefaultConfigForm2ndLabel.Text = "Restored to the Default Values";
            // 
            // newDefaultConfigForm3rdLabel
            // 
            this.newDefaultConfigForm3rdLabel.AutoSize = true;
            this.newDefaultConfigForm3rdLabel.Location = new System.Drawing.Point(85, 69);
            this.newDefaultConfigForm3rdLabel.Name = "newDefaultConfigForm3rdLabel";
            this.newDefaultConfigForm3rdLabel.Size = new System.Drawing.Size(194, 13);
            this.newDefaultConfigForm3rdLabel.Text = "Click Yes to Continue, Click No to Abort";
            // 
            // newDefaultConfigForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(365, 123);
            this.ControlBox = false;
            this.Controls.Add(this.newDefaultConfigForm3rdLabel);
            this.Controls.Add(this.newDefaultConfigForm2ndLabel);
            this.Controls.Add(this.newDefaultConfigFormTopLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "newDefaultConfigForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Restore Default Settings";
            this.Load += new System.EventHandler(this.newDefaultConfigForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
