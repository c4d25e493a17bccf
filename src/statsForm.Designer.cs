namespace SMARTONEB
{
    partial class statsForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(statsForm));
            this.statsRichTextBox = new System.Windows.Forms.RichTextBox();
            this.statsMenuStrip = new System.Windows.Forms.MenuStrip();
            this.printStatsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveStatsToTextFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statsPrintDialog = new System.Windows.Forms.PrintDialog();
            this.statsPrintDocument = new System.Drawing.Printing.PrintDocument();
            this.statsMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // statsRichTextBox
            // 
            this.statsRichTextBox.BackColor = System.Drawing.Color.White;
            this.statsRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statsRichTextBox.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statsRichTextBox.ForeColor = System.Drawing.Color.Black;
            this.statsRichTextBox.Location = new System.Drawing.Point(0, 24);
            this.statsRichTextBox.MaxLength = 5000;
            this.statsRichTextBox.Name = "statsRichTextBox";
            this.statsRichTextBox.ReadOnly = true;
            this.statsRichTextBox.Size = new System.Drawing.Size(444, 656);
            this.statsRichTextBox.TabIndex = 0;
            this.statsRichTextBox.Text = "";
            // 
            // statsMenuStrip
            // 
            this.statsMenuStrip.BackColor = System.Drawing.Color.White;
            this.statsMenuStrip.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.statsMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printStatsToolStripMenuItem,
            this.saveStatsToTextFileToolStripMenuItem});
            this.statsMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.statsMenuStrip.Name = "statsMenuStrip";
            this.statsMenuStrip.Size = new System.Drawing.Size(444, 24);
            this.statsMenuStrip.TabIndex = 1;
            this.statsMenuStrip.Text = "menuStrip1";
            // 
            // printStatsToolStripMenuItem
            // 
            this.printStatsToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            this.printStatsToolStripMenuItem.Name = "printStatsToolStripMenuItem";
            this.printStatsToolStripMenuItem.Size = new System.Drawing.Size(93, 20);
            this.printStatsToolStripMenuItem.Text = "Print Diagnostic";
            this.printStatsToolStripMenuItem.Click += new System.EventHandler(this.printStatsToolStripMenuItem_Click);
            // 
            // saveStatsToTextFileToolStripMenuItem
            // 
            this.saveStatsToTextFileToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            this.saveStatsToTextFileToolStripMenuItem.Name = "saveStatsToTextFileToolStripMenuItem";
            this.saveStatsToTextFileToolStripMenuItem.Size = new System.Drawing.Size(100, 20);
            this.saveStatsToTextFileToolStripMenuItem.Text = "Save Text to File";
            this.saveStatsToTextFileToolStripMenuItem.Click += new System.EventHandler(this.saveStatsToTextFileToolStripMenuItem_Click);
            // 
            // statsPrintDialog
            // 
            this.statsPrintDialog.Document = this.statsPrintDocument;
            // 
            // statsPrintDocument
            // 
            this.statsPrintDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.OnPrintPage);
            this.statsPrintDocument.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.OnBeginPrint);
            // 
            // statsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(444, 680);
            this.Controls.Add(this.statsRichTextBox);
            this.Controls.Add(this.statsMenuStrip);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.statsMenuStrip;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "statsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Diagnostic Info";
            this.Load += new System.EventHandler(this.statsForm_Load);
            this.statsMenuStrip.ResumeLayout(false);
            this.statsMenuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.RichTextBox statsRichTextBox;
        private System.Windows.Forms.MenuStrip statsMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem printStatsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveStatsToTextFileToolStripMenuItem;
        private System.Windows.Forms.PrintDialog statsPrintDialog;
        private System.Drawing.Printing.PrintDocument statsPrintDocument;
    }
}
