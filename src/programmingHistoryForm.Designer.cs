namespace SMARTONEB
{
    partial class programmingHistoryForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(programmingHistoryForm));
            this.programmingHistoryListView = new System.Windows.Forms.ListView();
            this.PH_ESNColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.PH_DateColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.PH_TimeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.LoadFromHistoryButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // programmingHistoryListView
            // 
            this.programmingHistoryListView.Activation = System.Windows.Forms.ItemActivation.TwoClick;
            this.programmingHistoryListView.AllowColumnReorder = true;
            this.programmingHistoryListView.BackColor = System.Drawing.Color.White;
            this.programmingHistoryListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.PH_ESNColumnHeader,
            this.PH_DateColumnHeader,
            this.PH_TimeColumnHeader});
            this.programmingHistoryListView.ForeColor = System.Drawing.Color.Black;
            this.programmingHistoryListView.GridLines = true;
            this.programmingHistoryListView.Location = new System.Drawing.Point(12, 12);
            this.programmingHistoryListView.MultiSelect = false;
            this.programmingHistoryListView.Name = "programmingHistoryListView";
            this.programmingHistoryListView.Size = new System.Drawing.Size(217, 351);
            this.programmingHistoryListView.UseCompatibleStateImageBehavior = false;
            this.programmingHistoryListView.View = System.Windows.Forms.View.Details;
            // 
            // PH_ESNColumnHeader
            // 
            this.PH_ESNColumnHeader.Text = "ESN(s)";
            this.PH_ESNColumnHeader.Width = 71;
            // 
            // PH_DateColumnHeader
            // 
            this.PH_DateColumnHeader.Text = "Date";
            this.PH_DateColumnHeader.Width = 75;
            // 
            // PH_TimeColumnHeader
            // 
            this.PH_TimeColumnHeader.Text = "Time";
            this.PH_TimeColumnHeader.Width = 66;
            // 
            // LoadFromHistoryButton
            // 
            this.LoadFromHistoryButton.FlatAppearance.BorderSize = 0;
            this.LoadFromHistoryButton.Location = new System.Drawing.Point(69, 369);
            this.LoadFromHistoryButton.Name = "LoadFromHistoryButton";
            this.LoadFromHistoryButton.Size = new System.Drawing.Size(102, 34);
            this.LoadFromHistoryButton.Text = "Open From History";
            this.LoadFromHistoryButton.UseCompatibleTextRendering = true;
            this.LoadFromHistoryButton.UseVisualStyleBackColor = true;
            this.LoadFromHistoryButton.Click += new System.EventHandler(this.LoadFromHistoryButton_Click);
            // 
            // programmingHistoryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(243, 417);
            this.Controls.Add(this.LoadFromHistoryButton);
            this.Controls.Add(this.programmingHistoryListView);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(249, 449);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(249, 449);
            this.Name = "programmingHistoryForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Programming History";
            this.Load += new System.EventHandler(this.programmingHistoryForm_Load);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ListView programmingHistoryListView;
        private System.Windows.Forms.ColumnHeader PH_ESNColumnHeader;
        private System.Windows.Forms.ColumnHeader PH_DateColumnHeader;
        private System.Windows.Forms.ColumnHeader PH_TimeColumnHeader;
        private System.Windows.Forms.Button LoadFromHistoryButton;
    }
}
