namespace SMARTONEB
{
    partial class displayParametersForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PrintDialog configPrintDialog;
        private System.Windows.Forms.MenuStrip configMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem printParametersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveTextToFileToolStripMenuItem;
        private System.Windows.Forms.RichTextBox parametersDisplayRichTextBox;
        private System.Drawing.Printing.PrintDocument configPrintDocument;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(displayParametersForm));
            this.configPrintDialog = new System.Windows.Forms.PrintDialog();
            this.configMenuStrip = new System.Windows.Forms.MenuStrip();
            this.printParametersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveTextToFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.parametersDisplayRichTextBox = new System.Windows.Forms.RichTextBox();
            this.configPrintDocument = new System.Drawing.Printing.PrintDocument();
            this.configMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // configPrintDialog
            // 
            this.configPrintDialog.Document = this.configPrintDocument;
            // 
            // configMenuStrip
            // 
            this.configMenuStrip.BackColor = System.Drawing.Color.White;
            this.configMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printParametersToolStripMenuItem,
            this.saveTextToFileToolStripMenuItem});
            this.configMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.configMenuStrip.Name = "configMenuStrip";
            this.configMenuStrip.Size = new System.Drawing.Size(531, 24);
            this.configMenuStrip.TabIndex = 1;
            this.configMenuStrip.Text = "menuStrip1";
            // 
            // printParametersToolStripMenuItem
            // 
            this.printParametersToolStripMenuItem.Name = "printParametersToolStripMenuItem";
            this.printParametersToolStripMenuItem.Size = new System.Drawing.Size(99, 20);
            this.printParametersToolStripMenuItem.Text = "Print Parameters";
            this.printParametersToolStripMenuItem.Click += new System.EventHandler(this.printParametersToolStripMenuItem_Click);
            // 
            // saveTextToFileToolStripMenuItem
            // 
            this.saveTextToFileToolStripMenuItem.Name = "saveTextToFileToolStripMenuItem";
            this.saveTextToFileToolStripMenuItem.Size = new System.Drawing.Size(100, 20);
            this.saveTextToFileToolStripMenuItem.Text = "Save Text to File";
            this.saveTextToFileToolStripMenuItem.Click += new System.EventHandler(this.saveTextToFileToolStripMenuItem_Click);
            // 
            // parametersDisplayRichTextBox
            // 
            this.parametersDisplayRichTextBox.BackColor = System.Drawing.Color.White;
            this.parametersDisplayRichTextBox.DetectUrls = false;
            this.parametersDisplayRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parametersDisplayRichTextBox.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.parametersDisplayRichTextBox.ForeColor = System.Drawing.Color.Black;
            this.parametersDisplayRichTextBox.Location = new System.Drawing.Point(0, 24);
            this.parametersDisplayRichTextBox.MaxLength = 5000;
            this.parametersDisplayRichTextBox.Name = "parametersDisplayRichTextBox";
            this.parametersDisplayRichTextBox.ReadOnly = true;
            this.parametersDisplayRichTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.parametersDisplayRichTextBox.Size = new System.Drawing.Size(531, 563);
            this.parametersDisplayRichTextBox.TabIndex = 0;
            this.parametersDisplayRichTextBox.Text = "";
            // 
            // configPrintDocument
            // 
            this.configPrintDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.OnPrintPage);
            this.configPrintDocument.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.OnBeginPrint);
            // 
            // displayParametersForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(531, 587);
            this.Controls.Add(this.parametersDisplayRichTextBox);
            this.Controls.Add(this.configMenuStrip);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.configMenuStrip;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "displayParametersForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Device Parameters";
            this.Load += new System.EventHandler(this.displayParametersForm_Load);
            this.configMenuStrip.ResumeLayout(false);
            this.configMenuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
